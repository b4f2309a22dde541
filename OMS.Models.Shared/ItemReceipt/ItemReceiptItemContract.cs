/*
 * Holds one line of an item receipt as submitted. It carries the item, its ordered, scanned and
 * damaged quantities, case and pallet figures, and cost and amount. It also links the source
 * purchase order, container load, transfer or ship order line, and holds location, tags, notes,
 * custom data and dimension-group details. ChildItems nests further lines of the same type, so one
 * line can hold others.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules.Interfaces;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptItemContract : ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IHaveOrderTags, IShortCartonCaseOrderItem, IOrderItemCustomData
    {
        /// <summary>
        /// Only LinkedScanLogIds starts as an empty list. Descriptions, ChildItems, Notes, Tags,
        /// DamagedItems, LocationInfo and the other collections are null until assigned.
        /// </summary>
        public ItemReceiptItemContract()
        {
            LinkedScanLogIds = new List<long>();
        }

        public long? Id { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// A Guid value type, so it is Guid.Empty unless assigned.
        /// </summary>
        public Guid UniqueIdentifier { get; set; }

        public IList<OrderDescriptionDto> Descriptions { get; set; }

        public long? ItemReceiptItemId { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public ItemType? ItemType { get; set; }

        /// <summary>
        /// Qty, ScannedQty and DamagedQty are each nullable and independent; nothing in this class
        /// ties them together or checks their ranges.
        /// </summary>
        public decimal? Qty { get; set; }

        public decimal? ScannedQty { get; set; }

        public decimal? DamagedQty { get; set; }

        public decimal? CasePack { get; set; }

        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public decimal? ItemCost { get; set; }

        public decimal? Amount { get; set; }

        public long? PurchaseOrderItemId { get; set; }
        public long? GroupId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        /// <summary>
        /// Same type as this class, so lines can nest to any depth. It is null, not empty, when no
        /// children are set.
        /// </summary>
        public IList<ItemReceiptItemContract> ChildItems { get; set; }

        public long? InventoryLocationId { get; set; }

        public string InventoryLocationName { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal? SaleOrderItemAvgRate { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public long? ContainerLoadOrderItemId { get; set; }

        public long? TransferOrderItemId { get; set; }

        public IList<ResolveItemAllocationInfo> AllocationInfo { get; set; }

        public WarehouseQtyModel CreatePOForStock { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public IList<OrderTagDto> Tags { get; set; }

        public IList<DamagedItemModel> DamagedItems { get; set; }

        public bool FromProduction { get; set; }

        public string ConfirmedBarcode { get; set; }

        public long? ShipOrderItemId { get; set; }

        public long? CartonCBMRuleId { get; set; }

        public long? PalletId { get; set; }

        public long? ProductionLineSchedulingId { get; set; }

        public IList<long> LinkedScanLogIds { get; set; }

        public OrderItemCustomDataModel CustomData { get; set; }
        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        public bool IsSubtotal { get; set; }
        public string SubtotalDescription { get; set; }
        /// <summary>
        /// Written with a partial namespace path that resolves through the enclosing
        /// OMS.Models.Shared namespace to OMS.Models.Shared.Dictionaries.Dimension.
        /// </summary>
        public Dictionaries.Dimension.DimensionGroupModel DimensionGroup { get; set; }
        public bool IsDimensionGroupItem { get; set; }
        public IList<ItemReceiptItemLocationInfoModel> LocationInfo { get; set; }
        public bool IsVendorDescriptionSet { get; set; }
    }
}
