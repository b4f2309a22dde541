/*
 * Data bag for one discount calculation: base amount, rate or amount, and rounding choice.
 */
namespace OMS.Shared.Common.Discount.Data.Models
{
    public class ApplyDiscountModel
    {
        public decimal OriginalAmount { get; set; }

        public decimal? Amount { get; set; }
        public decimal? Rate { get; set; }

        public bool RoundByRatePrecision { get; set; }
    }
}
