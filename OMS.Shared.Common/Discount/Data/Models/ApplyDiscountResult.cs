/*
 * Discount amount and rate produced by applying a discount; either may be null.
 */
namespace OMS.Shared.Common.Discount.Data.Models
{
    public class ApplyDiscountResult
    {
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
    }
}
