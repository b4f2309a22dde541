/*
 * Summarizes one inventory adjustment of a single item. It holds header data (number, date,
 * account and creator), the item's cost and quantities, unit of measure, a location or a list of
 * split locations, warehouse, a linked count order, channels, packing items and import
 * bookkeeping. QtyDifference is the only computed quantity; ToString joins the number and the item
 * name.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Warehouse;
using OMS.UnitOfMeasure.Models;


namespace OMS.Domain.Models.InventoryAdjustment
{
    public class InventoryAdjustmentShortModel : IdModel
    {
        public string Number { get; set; }

        public DateTime? Date { get; set; }

        public long? AccountId { get; set; }

        public string AccountName { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public decimal ItemCost { get; set; }

        public decimal? TotalQtyInStock { get; set; }

        public decimal QtyOnHand { get; set; }

        public decimal Allocated { get; set; }

        public decimal NewQty { get; set; }

        /// <summary>
        /// UnitPerCase and NumberOfCases are stored next to NewQty; this class does not derive
        /// NewQty from them or them from NewQty.
        /// </summary>
        public decimal? UnitPerCase { get; set; }

        public decimal? NumberOfCases { get; set; }

        /// <summary>
        /// QtyDifference is NewQty minus Allocated minus QtyOnHand. For example, a new quantity of
        /// 50 with 5 allocated and 40 on hand gives 5, and a new quantity of 30 with the same
        /// values gives -15.
        /// </summary>
        public decimal QtyDifference
        {
            get
            {
                return this.NewQty - this.Allocated - this.QtyOnHand;
            }
        }

        public string Memo { get; set; }

        public long? CreatorId { get; set; }

        public string CreatorName { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public decimal OriginalValue { get; set; }

        public decimal OriginalAvarageItemCost { get; set; }

        public InventoryLocationDto InventoryLocation { get; set; }
        /// <summary>
        /// SplittedLocations is a separate list from InventoryLocation; nothing in this class keeps
        /// the two consistent.
        /// </summary>
        public IList<InventoryAdjustmentLocationModel> SplittedLocations { get; set; }

        public WarehouseDto Warehouse { get; set; }

        public NameDto InventoryCountOrder { get; set; }

        public SyncAdjustmentQBType SyncAdjustmentQbType { get; set; }

        public List<NameDto> Channels { get; set; }

        public long? AddedById { get; set; }

        public BusinessObjectType AddedByType { get; set; }

        public string SKUNumber { get; set; }

        /// <summary>
        /// Joins the number and item name with a space, so "A7" and "Bolt" give "A7 Bolt"; a null
        /// part becomes empty in the interpolated string.
        /// </summary>
        public override string ToString()
        {
            return $"{this.Number} {this.ItemName}";
        }

        public DynamicDictionaryItemDto InventoryAdjustmentType { get; set; }

        public IList<InventoryAdjustmentPackingItemDto> PackingItems { get; set; }

        public bool IsImport { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Carton CBM rule of the adjustment.
        /// </summary>
        public OMS.Models.Shared.CartonCBMRules.CartonCBMRuleDto CartonCBMRule { get; set; }

        /// <summary>
        /// Table row index (1-based). Used only for import dialog: errors and successfully added row counts list.
        /// </summary>
        public int BatchIndex { get; set; }
    }
}
