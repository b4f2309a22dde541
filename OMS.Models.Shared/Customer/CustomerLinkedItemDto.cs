using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Pricing;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// An item linked to a customer, with its selected price level, its costs both converted and in
    /// the item's own unit of measure, and where it was inherited from.
    /// </summary>
    public class CustomerLinkedItemDto:BaseDto, IUnitOfMeasured, IPriceLevelDisplay
    {

        public long ItemId { get; set; }

        public string ItemName { get; set; }
        public long CustomerId { get; set; }
        public string DisplayName { get; set; }
        public bool IsParentItem { get; set; }
        public long? ParentId { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; }
        public string ItemDescription { get; set; }
        public string CustomDescription { get; set; }

        /// <summary>
        /// If true, do not allow customer to order this item from e-commerce
        /// </summary>
        public bool Restricted { get; set; }

        /// <summary>
        /// Excluded from JSON. Only the UnitOfMeasure object is serialized.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public PriceLevelType SelectedPriceLevelType { get; set; }

        public decimal? SelectedPriceLevelSellingPrice { get; set; }

        public decimal? SelectedPriceLevelDiscount { get; set; }
        public string PriceLevelName { get; set; }

        public string PriceLevelCode { get; set; }


        public string DepartmentName { get; set; }
        /// <summary>
        /// The explicit interface member exposes SelectedPriceLevelType under the name the
        /// interface expects, without adding a second public property.
        /// </summary>
        PriceLevelType IPriceLevelDisplay.PriceLevelType => SelectedPriceLevelType;
        
        /// <summary>
        /// The average unit cost of that item (usd)
        /// </summary>
        public decimal AvgCost { get; set; }
        
        /// <summary>
        /// The cost that is set on the item (usd)
        /// </summary>
        public decimal ItemCost { get; set; }
        
        /// <summary>
        /// The average unit cost of that item (not converted to usd)
        /// </summary>
        public decimal AvgCostInUom { get; set; }
        
        /// <summary>
        /// The cost that is set on the item (not converted to usd)
        /// </summary>
        public decimal ItemCostInUom { get; set; }
        
        /// <summary>
        /// The cost that the items was created with (usd/not converted to usd)
        /// </summary>
        public decimal? ListCost { get; set; }
        
        /// <summary>
        /// The cost that the items was created with (not converted to usd)
        /// </summary>
        public decimal? ListCostInUom { get; set; }

        /// <summary>
        /// Excluded from JSON, while ParentIds is serialized as a list.
        /// </summary>
        [JsonIgnore]
        public string Ids { get; set; }
        public IList<long> ParentIds { get; set; }
        
        public IList<ItemPriceLevelDto> PriceSettings { get; set; }

        /// <summary>
        /// When true, InheritedFromCustomerId and InheritedFromCustomerName name the customer the
        /// link came from.
        /// </summary>
        public bool IsInherited { get; set; }
        public long? InheritedFromCustomerId { get; set; }
        public string InheritedFromCustomerName { get; set; }

    }
}
