/*
 * An item-level campaign filter row: the selling item, its discount type, amount, quantity bounds
 * and coupon number, plus nested customer entries.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Discount.Data.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignFilterItemDto : BaseDto
    {
        /// <summary>
        /// Both id fields are Newtonsoft-ignored; JSON carries the nested Item object instead of
        /// ItemId.
        /// </summary>
        [JsonIgnore] public long? DiscountCampaignId { get; set; }

        [JsonIgnore] public long? ItemId { get; set; }

        public SellingItemModel Item { get; set; }

        public DiscountType DiscountType { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? MinQty { get; set; }

        public decimal? MaxQty { get; set; }

        public string CouponNumber { get; set; }

        public IList<DiscountCampaignCustomerDto> Customers { get; set; }
    }
}
