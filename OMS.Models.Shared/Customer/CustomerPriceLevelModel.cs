/*
 * The long-keyed counterpart of CustomerPriceLevelDto, with the same price level fields, built by
 * CustomerPriceLevelDto.Copy. Selling price, discount, margin and discount dates are nullable, so
 * null means "no value" rather than zero. Both types implement IPriceLevelDisplay.
 */
using OMS.Models.Shared.Base;
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Models.Shared.Pricing;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPriceLevelModel : BaseDto, IPriceLevelDisplay
    {
        public long CustomerId { get; set; }
        public long ItemId { get; set; }
        public PriceLevelType PriceLevelType { get; set; }
        public string PriceLevelName { get; set; }
        public string PriceLevelCode { get; set; }
        public decimal? SellingPrice { get; set; }
        public decimal? Discount { get; set; }
        public DateTime? DiscountPriceFrom { get; set; }
        public DateTime? DiscountPriceTo { get; set; }
        public decimal? Margin { get; set; }
        public bool IsPreferred { get; set; }
        public PriceBase PriceBase { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}
