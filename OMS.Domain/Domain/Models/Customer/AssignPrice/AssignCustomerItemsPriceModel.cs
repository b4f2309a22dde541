/*
 * Carries one request to assign prices to a customer's items: the action, the price level, the
 * discount type, an optional custom selling price and the price base, plus an optional extra
 * discount.
 */
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.Customer.AssignPrice
{
    public class AssignCustomerItemsPriceModel
    {
        public AssignCustomerItemsPriceActionType AssignCustomerItemsPriceActionType { get; set; }
        public PriceLevelType AssignPriceLevelType { get; set; }
        public DiscountType AssignCustomerPriceType { get; set; }
        /// <summary>
        /// Nullable, so a request can leave the custom selling price unset.
        /// </summary>
        public decimal? AssignCustomSellingPrice { get; set; }
        public PriceBase AssignCustomerPriceBase { get; set; }

        public bool IsAddDiscount { get; set; }
        public decimal? DiscountValue { get; set; }
        public PriceLevelType DiscountPriceLevelType { get; set; }
    }
}
