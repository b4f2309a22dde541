using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for Item
    /// </summary>
    public class ItemFilterModel : BaseFilter
    {
        /// <summary>
        /// Gets or sets the item name
        /// </summary>
        /// <value>
        /// item name
        /// </value>
        public string Name { get; set; }


        /// <summary>
        /// Gets or sets the Manufacturing Number
        /// </summary>
        /// <value>
        /// Manufacturing Number
        /// </value>
        public string ManufacturingNumber { get; set; }


        /// <summary>
        /// Gets or sets the Barcode
        /// </summary>
        /// <value>
        /// Barcode
        /// </value>
        public string Barcode { get; set; }


        /// <summary>
        /// Gets or sets the Vendor
        /// </summary>
        /// <value>
        /// Vendor
        /// </value>
        public string Vendor { get; set; }


        /// <summary>
        /// Gets or sets the Safety stock qty
        /// </summary>
        /// <value>
        /// Safety stock qty
        /// </value>
        public decimal? SafetyStockQty { get; set; }


        /// <summary>
        /// Gets or sets the type
        /// </summary>
        /// <value>
        /// type <see cref="ItemType"/>
        /// </value>
        public ItemType Type { get; set; }


        /// <summary>
        /// Gets or sets the department id
        /// </summary>
        /// <value>
        /// department id
        /// </value>
        public long? DepartmentId { get; set; }


        /// <summary>
        /// Gets or sets the active state
        /// </summary>
        /// <value>
        /// active state
        /// </value>
        public ActiveState ActiveState { get; set; }


        /// <summary>
        /// Gets or sets the description
        /// </summary>
        /// <value>
        /// description
        /// </value>
        public string Description { get; set; }


        /// <summary>
        /// Gets or sets the sale price from
        /// </summary>
        /// <value>
        /// sale price
        /// </value>
        public decimal? SalePriceFrom { get; set; }


        /// <summary>
        /// Gets or sets the sale price to
        /// </summary>
        /// <value>
        /// sale price
        /// </value>
        public decimal? SalePriceTo { get; set; }


        /// <summary>
        /// Gets or sets the inStock from
        /// </summary>
        /// <value>
        /// inStock from
        /// </value>
        public decimal? InStockFrom { get; set; }


        /// <summary>
        /// Gets or sets the inStock to
        /// </summary>
        /// <value>
        /// inStock to
        /// </value>
        public decimal? InStockTo { get; set; }


        /// <summary>
        /// Gets or sets the only in stock.
        /// </summary>
        /// <value>
        /// only in stock
        /// </value>
        public bool OnlyInStock { get; set; }


        /// <summary>
        /// Gets or sets the include all brands.
        /// </summary>
        /// <value>
        /// include all brands
        /// </value>
        public bool IncludeAllBrands { get; set; }

        /// <summary>
        /// Gets or sets the include all categories.
        /// </summary>
        /// <value>
        /// include all categories
        /// </value>
        public bool IncludeAllCategories { get; set; }

        /// <summary>
        /// Gets or sets the low safety stock.
        /// </summary>
        /// <value>
        /// low safety stock
        /// </value>
        public bool LowSafetyStock { get; set; }

        /// <summary>
        /// Gets or sets the extended view.
        /// </summary>
        /// <value>
        /// extended view
        /// </value>
        public bool ExtendedView { get; set; }

        /// <summary>
        /// Gets or sets the show only excluded items from auto-sync with Ecommerce channel.
        /// </summary>
        /// <value>
        /// show only excluded
        /// </value>
        public bool ShowOnlyExcluded { get; set; }

        /// <summary>
        /// Gets or sets the customer id the search is made for
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the warehouse id the search is made in
        /// </summary>
        public long? WarehouseId { get; set; }
    }
}
