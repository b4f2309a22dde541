/*
 * Name entry with an optional decimal amount.
 */
namespace OMS.Models.Shared.Base
{
    public class NameAmountDto : NameDto
    {
        public decimal? Amount { get; set; }
    }
}
