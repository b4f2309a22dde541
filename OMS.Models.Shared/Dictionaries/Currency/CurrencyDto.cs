/*
 * Adds an ISO code and a display symbol to NameDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Currency
{
    public class CurrencyDto : NameDto
    {
        public string ISO { get; set; }
        public string Symbol { get; set; }
    }
}
