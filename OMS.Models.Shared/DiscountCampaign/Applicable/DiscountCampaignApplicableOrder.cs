/*
 * An order header for a discount check: coupon number, customer, total and quantity, a campaign
 * id, the result discount and type, and its line items.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Models.Shared.DiscountCampaign.Applicable
{
    public class DiscountCampaignApplicableOrder
    {
        public string CouponNumber { get; set; }

        public long? CustomerId { get; set; }

        public decimal? Total { get; set; }

        public decimal? Qty { get; set; }

        public long? DiscountCampaignId { get; set; }

        public decimal? ResultDiscount { get; set; }

        public DiscountType ResultDiscountType { get; set; }

        public IList<DiscountCampaignApplicableItem> Items { get; set; }
    }
}
