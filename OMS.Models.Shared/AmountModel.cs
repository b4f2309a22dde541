/*
 * Adds an optional amount to the base DTO members.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public class AmountModel : BaseDto
    {
        public decimal? Amount { get; set; }
    }
}
