using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerItem;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Customer
{
    /// <summary>
    /// An item linked to a customer with its chosen price level, costs and hierarchy position.
    /// </summary>
    public class CustomerLinkedItemModel : IdModel, IBaseListItemModel, ICustomerLinkedItem, IPriceLevelDisplay
    {
        public long ItemId { get; set; }
        public bool IsParentItem { get; set; }
        public string ItemName { get; set; }
        public string DisplayName { get; set; }
        public string ItemDescription { get; set; }
        public string CustomDescription { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public PriceLevelType SelectedPriceLevelType { get; set; }
        public decimal? SelectedPriceLevelSellingPrice { get; set; }
        public decimal? SelectedPriceLevelDiscount { get; set; }
        public string PriceLevelName { get; set; }
        public string PriceLevelCode { get; set; }

        /// <summary>
        /// Explicit implementation, so the interface member reads the selected level without adding
        /// a second public property.
        /// </summary>
        PriceLevelType IPriceLevelDisplay.PriceLevelType => SelectedPriceLevelType;

        /// <summary>
        /// Never null even though declared nullable: a missing price or discount counts as 0.
        /// Example: price 200, discount 15 gives 200 - 200 * 15 / 100 = 170.
        /// </summary>
        public decimal? FinalCost => SelectedPriceLevelSellingPrice.GetValueOrDefault() - SelectedPriceLevelSellingPrice.GetValueOrDefault() * SelectedPriceLevelDiscount.GetValueOrDefault() / 100;

        /// <summary>
        /// Gets or sets the name of the department.
        /// </summary>
        /// <value>The Department name.</value>
        public string DepartmentName { get; set; }

        /// <summary>
        /// Gets or sets the average cost, price of the Sellingitem purchase
        /// from the vendor.
        /// </summary>
        /// <value>
        /// The average cost.
        /// </value>
        public decimal AvgCost { get; set; }

        /// <summary>
        /// Gets or sets the Item Cost. This is the cost of the Sellingitem in the Unit of Measure.
        /// The caller of the service will defined the UOM..
        /// </summary>
        /// <value>
        /// The cost.
        /// </value>
        public decimal ItemCost { get; set; }

        /// <summary>
        /// Gets or sets the item's List Cost in the Unit of measure
        /// specified.
        /// </summary>
        /// <value>
        /// The cost in UOM.
        /// </value>
        public decimal? ListCost { get; set; }

        /// <summary>
        /// Gets or sets the List Cost in the UnitOfMeasureId
        /// Defined.
        /// </summary>
        /// <value>
        /// The cost in unit of measure.
        /// </value>
        public decimal? ListCostInUom { get; set; }

        /// <summary>
        /// Gets or sets the avg cost in unit of measure.
        /// </summary>
        /// <value>
        /// The avg cost in unit of measure.
        /// </value>
        public decimal AvgCostInUom { get; set; }

        /// <summary>
        /// Gets or sets the item cost in unit of measure.
        /// </summary>
        /// <value>
        /// The item cost in unit of measure.
        /// </value>
        public decimal ItemCostInUom { get; set; }

        /// <summary>
        /// Gets or sets if the missing item.
        /// </summary>
        public bool IsUnAssignedItem { get; set; }

        public long? ParentId { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; }
        public bool Restricted { get; set; }
        public IList<long> ParentIds { get; set; }
        public IList<ItemPriceLevelDto> PriceSettings { get; set; }

        /// <summary>
        /// Set when the link comes from another customer rather than this one.
        /// </summary>
        public bool IsInherited { get; set; }
        public long? InheritedFromCustomerId { get; set; }

        public string InheritedFromCustomerName { get; set; }
    }
}
