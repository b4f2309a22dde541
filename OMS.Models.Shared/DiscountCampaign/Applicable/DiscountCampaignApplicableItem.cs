/*
 * A line item of a discount check, pairing the input item id, quantity and amount with the result
 * quantity, split quantity, discount value and type.
 */
using System;
using Newtonsoft.Json;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Models.Shared.DiscountCampaign.Applicable
{
    public class DiscountCampaignApplicableItem
    {
        public Guid InternalUniqueId { get; set; }

        public long? ItemId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? Amount { get; set; }

        public decimal? ResultQty { get; set; }

        public decimal? ResultSplitQty { get; set; }

        public decimal? ResultDiscount { get; set; }

        public DiscountType ResultDiscountType { get; set; }

        /// <summary>
        /// Ignored by Newtonsoft, so this flag stays out of serialized JSON.
        /// </summary>
        [JsonIgnore] public bool AppliedByItem { get; set; }
    }
}
