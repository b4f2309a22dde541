/*
 * A plain carrier of the values a new item is created with, with no logic of its own. Only
 * UnitOfMeasures starts with a value; every other member stays null, false or zero until the
 * caller sets it.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// What a new item is created with when an order line adds it by name.
    /// </summary>
    public class ItemCreateParams
    {
        public string Name { get; set; }
        public bool CanBeSold { get; set; }
        public bool CanBePurchased { get; set; }
        public bool CanBeAssembled { get; set; }
        public NameDto IncomeAccount { get; set; }
        public NameDto CogsAccount { get; set; }
        public NameDto ItemCategory { get; set; }
        public IList<SellingItemPriceLevelModel> ItemPriceLevels { get; set; }
        /// <summary>
        /// LowStockValue is read together with LowStockValueUnit, which names the unit the amount
        /// is counted in.
        /// </summary>
        public decimal? LowStockValue { get; set; }
        public UnitOfMeasureDto LowStockValueUnit { get; set; }
        public bool MultipleSalesUnits { get; set; }
        public bool MultiplePurchaseUnits { get; set; }
        public string PurchaseOrderDescription { get; set; }
        public string SalesReceiptDescription { get; set; }
        public decimal? Quantity { get; set; }
        public NameDto IncomeZone { get; set; }
        public ItemType Type { get; set; }
        /// <summary>
        /// Starts as an empty list, so units can be added without a null check; a caller that sets
        /// it to null loses this.
        /// </summary>
        public List<ItemUnitOfMeasureDto> UnitOfMeasures { get; set; } = new List<ItemUnitOfMeasureDto>();
        public bool CanChangeItemType { get; set; }
    }
}
