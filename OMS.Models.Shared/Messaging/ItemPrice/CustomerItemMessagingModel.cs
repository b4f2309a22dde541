using System;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Messaging.ItemPrice
{
    /// <summary>
    /// Customer item price sent between systems; the ids are not serialized, so the receiver
    /// matches on CustomerName.
    /// </summary>
    public class CustomerItemMessagingModel 
    {
        [JsonIgnore]
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        [JsonIgnore]
        public long ItemId { get; set; }
        public PriceLevelType PreferredPriceLevelType { get; set; }
        /// <summary>
        /// Price level actually applied, which may differ from the preferred level.
        /// </summary>
        public PriceLevelType PriceLevelType { get; set; }
        public decimal? SellingPrice { get; set; }
        public decimal? Discount { get; set; }
        public DateTime? DiscountPriceFrom { get; set; }
        public DateTime? DiscountPriceTo { get; set; }
        public decimal? Margin { get; set; }
        /// <summary>
        /// Base Price or computed Prices price.
        /// To= if using computed price, it is parent/source price like last in or avg cost
        /// </summary>
        public PriceBase PriceBase { get; set; }
    }
}
