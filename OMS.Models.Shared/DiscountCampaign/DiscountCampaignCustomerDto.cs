/*
 * A customer-specific campaign entry: discount type and amount, quantity bounds and coupon number,
 * with the customer as a short object.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignCustomerDto : BaseDto
    {
        /// <summary>
        /// These three ids are Newtonsoft-ignored, so JSON carries the nested Customer object
        /// rather than raw keys.
        /// </summary>
        [JsonIgnore] public long? DiscountCampaignId { get; set; }

        [JsonIgnore] public long? DiscountCampaignItemId { get; set; }

        [JsonIgnore] public long? CustomerId { get; set; }

        public CustomerShortDto Customer { get; set; }

        public DiscountType DiscountType { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? MinQty { get; set; }

        public decimal? MaxQty { get; set; }

        public string CouponNumber { get; set; }
    }
}
