/*
 * Holds one customer row of a discount campaign: the customer name, discount type and amount,
 * optional minimum and maximum quantities, and a coupon number.
 */
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Models.Shared.ExcelModels
{
    public class DiscountCampaignCustomersExcelInfo
    {
        public string Customer { get; set; }

        public DiscountType Discount { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? MinQty { get; set; }

        public decimal? MaxQty { get; set; }

        public string CouponNumber { get; set; }
    }
}
