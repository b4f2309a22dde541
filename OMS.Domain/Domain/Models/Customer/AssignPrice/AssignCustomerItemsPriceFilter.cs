using System.Collections.Generic;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.Customer.AssignPrice
{
    /// <summary>
    /// What the bulk customer pricing applies to the chosen customers: a price level based price,
    /// or a custom price built from a price base, a percent and an optional round-up, each with an
    /// optional discount.
    /// </summary>
    public class AssignCustomerItemsPriceFilter
    {
        public IList<long> CustomerIds { get; set; }

        public long? PriceLevelId { get; set; }

        public AssignCustomerItemsPriceActionType AssignCustomerItemsPriceActionType { get; set; }

        public bool AddDiscountBasedPrice { get; set; }

        public decimal? DiscountBasedPrice { get; set; }

        public DiscountType DiscountTypeBasedPrice { get; set; }

        public bool AddDiscountCustomPrice { get; set; }

        public decimal? DiscountCustomPrice { get; set; }

        public DiscountType DiscountTypeCustomPrice { get; set; }

        /// <summary>
        /// Stores the custom price as the customer's fixed item price.
        /// </summary>
        public bool UpdateCustomerItemPrice { get; set; }

        public PriceBaseEx PriceBase { get; set; }

        public decimal? Percent { get; set; }

        public RoundupOption? RoundupOption { get; set; }

        public DiscountType MarginType { get; set; }
    }
}
