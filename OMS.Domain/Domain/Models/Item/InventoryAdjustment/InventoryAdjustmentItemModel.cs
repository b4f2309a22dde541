/*
 * Holds one line of an inventory adjustment. It carries the item's identity and description, its
 * cost and sales price, its stock, quantity and amount, and its group placement. It also holds the
 * line's place in an item hierarchy, its two units of measure, its default location, its channels
 * and extra selling info, and how the line syncs to QuickBooks. It only stores values and computes
 * nothing, so whatever fills it must keep the figures consistent.
 */
using System;
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Item.InventoryAdjustment
{
    /// <summary>
    /// The name comes from NameModel. IBaseOrderItemModel lets this line be handled by code written
    /// for order item lines in general.
    /// </summary>
    public class InventoryAdjustmentItemModel : NameModel, IBaseOrderItemModel
    {
        public decimal ItemCost { get; set; }

        public decimal SalesPrice { get; set; }

        public decimal? TotalQtyInStock { get; set; }

        public decimal? Qty { get; set; }

        public decimal? Amount { get; set; }

        public long? GroupId { get; set; }

        public decimal? OrderedInGroup { get; set; }

        public OrderItemGroupMode OrderItemGroupMode { get; set; }

        public decimal? RuleQty { get; set; }

        public decimal Allocated { get; set; }

        public ItemType Type { get; set; }

        public string Description { get; set; }

        public decimal OriginalValue { get; set; }

        public decimal OriginalAvarageItemCost { get; set; }

        public long? ParentId { get; set; }

        public int Level { get; set; }

        public long? RootId { get; set; }

        public string DisplayName { get; set; }

        public bool IsParent { get; set; }

        public string ItemTypeDescription { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        public string SKUNumber { get; set; }

        /// <summary>
        /// UnitOfMeasure and InventoryUnitOfMeasure are kept separately. No conversion between them
        /// happens here.
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public UnitOfMeasureDto InventoryUnitOfMeasure { get; set; }

        public InventoryLocationDto DefaultLocation { get; set; }

        public List<NameDto> Channels { get; set; }

        public SellingItemAdditionalInfoModel AdditionalInfo { get; set; }

        public bool IsImport { get; set; }

        /// <summary>
        /// How the line is synced to QuickBooks, as the prediction returns it.
        /// </summary>
        public SyncAdjustmentQBType SyncAdjustmentQBType { get; set; }
    }
}
