/*
 * Carries one customer-item price level entry keyed by a Guid, and Copy turns it into the
 * long-keyed CustomerPriceLevelModel. Copy builds a new model and sets each field by hand. A
 * property added to both classes is therefore dropped unless Copy gets a line for it.
 */
using OMS.Models.Shared.Base;
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPriceLevelDto : BaseUidDto, IPriceLevelDisplay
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

        public CustomerPriceLevelModel Copy()
        {
            var model = new CustomerPriceLevelModel();
            // Id is converted only when it is set and not Guid.Empty. Otherwise the model's Id is
            // left as the new model has it.
            if (Id != null && Id != Guid.Empty)
            {
                // The Guid is turned into text, passed through StringHelper.StringToNumber, and
                // the result is cast to long. The number that comes out depends on that helper.
                model.Id = (long)StringHelper.StringToNumber(Id.ToString());
            }
            model.RowsCount = RowsCount;
            model.CustomerId = CustomerId;
            model.ItemId = ItemId;
            model.PriceLevelType = PriceLevelType;
            model.PriceLevelName = PriceLevelName;
            model.PriceLevelCode = PriceLevelCode;
            model.SellingPrice = SellingPrice;
            model.Discount = Discount;
            model.DiscountPriceFrom = DiscountPriceFrom;
            model.DiscountPriceTo = DiscountPriceTo;
            model.Margin = Margin;
            model.IsPreferred = IsPreferred;
            model.PriceBase = PriceBase;
            model.UpdateDate = UpdateDate;

            return model;
        }
    }
}
