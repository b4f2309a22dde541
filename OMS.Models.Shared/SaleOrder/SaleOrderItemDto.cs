/*
 * Holds one sale order line and the figures derived from it. Stored quantities combine into a
 * back-ordered amount and a fully-printed check. A group line derives its amount, rate and
 * discount rate from its ChildItems. The ShowAsDefault entry in Descriptions supplies the line's
 * Description. Map must be called after AllocatedLotsStr is filled to build the sorted, distinct
 * AllocatedLots list. Raw foreign key ids and a few derived or raw text fields are kept out of
 * Newtonsoft JSON, so only the nested objects and the parsed results travel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.CartonCBMRules.Interfaces;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Objects.SaleOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.SaleOrder
{
    /// <summary>
    /// Group lines keep their components in ChildItems; the GetGroup methods below read those
    /// children rather than the group line's own Amount or DiscountRate.
    /// </summary>
    public class SaleOrderItemDto : BaseDto, IDiscountableItem, ICasedUnitOfMeasureOrderItem, ITargetNotes, ITargetOrderDescription, ICategoryRelation, IBrandRelation, IHaveOrderTags, ISaleOrderItemAllocationModel, IIdModel, IShortCartonCaseOrderItemWithPiecesQty,
        IOrderItemCustomData, IDynamicDictionaryAreaSingleRelation, IAttentionTarget, IPriceLevelDisplay
    {
        /// <summary>
        /// Each new instance gets a fresh Guid, so two lines never share an id by default; a
        /// deserializer that sets the property replaces the generated value.
        /// </summary>
        public Guid InternalUniqueId { get; set; } = Guid.NewGuid();
        public Guid? SectionId { get; set; }
        public long SaleOrderId { get; set; }
        public long? ItemId { get; set; }
        public SellingItemModel Item { get; set; }
        public string ItemName { get; set; }
        public bool IsHeader { get; set; }
        public decimal Ordered { get; set; }
        public decimal? OriginalQty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public decimal? Weight { get; set; }
        public long? CartonCBMRuleId { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        public decimal? InvoicedQty { get; set; }
        public decimal RealAvailableQty { get; set; }
        public decimal Rate { get; set; }
        public decimal? CaseRate { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal NonAvailableQty { get; set; }
        public decimal Tax { get; set; }
        public decimal? Amount { get; set; }
        public bool IsDropShip { get; set; }
        public bool VoidedByPurchaseOrderItem { get; set; }
        public decimal ShippedQty { get; set; }
        public decimal? CancelledQty { get; set; }
        /// <summary>
        /// Read-only and clamped at zero, with a null CancelledQty counted as 0; for example
        /// Ordered 10, ShippedQty 4, CancelledQty 2 gives 4, while Ordered 5 and ShippedQty 6 gives
        /// 0 rather than -1.
        /// </summary>
        public decimal BackorderedQty
        {
            get { return Math.Max(0, Ordered - ShippedQty - (CancelledQty ?? 0)); }
        }

        public decimal PrintedQty { get; set; }
        /// <summary>
        /// True once PrintedQty reaches Ordered; a line with Ordered 0 counts as fully printed
        /// whenever PrintedQty is zero or more.
        /// </summary>
        public bool IsFullyPrinted => Ordered <= PrintedQty;
        public decimal? MarginPercent { get; set; }

        public bool Consignment { get; set; }
        public long? GroupId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public SaleOrderItemStatus Status { get; set; }
        public SaleOrderItemSubStatus SubStatus { get; set; }
        public SaleOrderItemStatus ExpenseStatus { get; set; }
        public SaleOrderStatus SaleOrderStatus { get; set; }
        public SaleOrderBucket SaleOrderBucket { get; set; }
        public SaleOrderType SaleOrderType { get; set; }
        public AllocationType AllocationType { get; set; }
        public NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
        public long? ProductionLineRequestId { get; set; }
        public long? WorkOrderId { get; set; }
        public string WorkOrderNumber { get; set; }
        public SaleOrderItemAvailabilityType SaleOrderItemAvailabilityType { get; set; }

        public decimal ItemCost { get; set; }

        /// <summary>
        /// The raw ids here and below are left out of JSON; the matching TaxCode, TaxItem and
        /// UnitOfMeasure objects are serialized instead.
        /// </summary>
        [JsonIgnore]
        public long? TaxCodeId { get; set; }
        public TaxCodeDto TaxCode { get; set; }
        [JsonIgnore]
        public long? TaxItemId { get; set; }
        public TaxItemDto TaxItem { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }

        public AddIntoExistingPurchaseOrderModel AddIntoExistingPurchaseOrder { get; set; }
        public string UniqueSystemIdentificator { get; set; }

        public PriceLevelType PriceLevelType { get; set; }
        public string PriceLevelName { get; set; }
        public string PriceLevelCode { get; set; }
        public int OpenUserTasksCount { get; set; }
        public bool HasLinkedQuotes { get; set; }
        public bool IsProcessed { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool DiscountAppliedToGroup { get; set; }
        public bool DiscountTaxable { get; set; }
        public bool CanCreatePoRequest { get; set; }
        public int Index { get; set; }
        public ItemType ItemType { get; set; }
        public decimal? ApprovedCostFromVendorQuote { get; set; }
        public OrderItemGroupMode OrderItemGroupMode { get; set; }
        public long? RelatedAssemblyOrderChildItemId { get; set; }
        public AssemblyOrderItemStatus RelatedAssemblyOrderChildItemStatus { get; set; }
        public bool HasPo { get; set; }
        public bool HasCreatedPo { get; set; }
        public bool HasPickOrders { get; set; }
        public bool CanDeleteItem { get; set; }
        public bool CanVoidItem { get; set; }
        public bool CanRejectItem { get; set; }
        public bool CanChange { get; set; }
        public bool CanChangeQty { get; set; }
        public bool CanChangeRate { get; set; }

        public decimal? ActualCost { get; set; }
        public decimal? ExpenseActualCostByLinkedDocuments { get; set; }
        public bool ActualCostManuallyEntered { get; set; }
        public bool IsExpenseItem { get; set; }
        public bool IsPickUpItem { get; set; }

        /// <summary>
        /// A line counts as a child only if it has both a GroupId and the AssemblyItem mode. A line in
        /// AssemblyItem mode without a GroupId is not treated as an assembly child.
        /// </summary>
        [JsonIgnore]
        public bool IsAssemblyItemChild => GroupId.HasValue && OrderItemGroupMode == OrderItemGroupMode.AssemblyItem;

        public bool HasExpenses { get; set; }
        public PointOfSaleProcessingActionType PointOfSaleProcessingActionType { get; set; }
        public bool LinkToCustomer { get; set; }
        public bool RequestDelivery { get; set; }
        public decimal? RatePerPiece { get; set; }
        public decimal? PiecesQty { get; set; }
        public decimal? PiecesPerUnit { get; set; }
        public bool IsDamaged { get; set; }
        public bool NotFoundReplacedToMisc { get; set; }

        public long? AllocationWarehouseId { get; set; }
        public IList<SaleOrderExpenseAllocationQtyModel> ExpenseAllocations { get; set; }
        /// <summary>
        /// Not initialized, so it may be null; in that case GetGroupAmount, GetGroupRate and
        /// GetGroupDiscountRate all return null.
        /// </summary>
        public IList<SaleOrderItemDto> ChildItems { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
        /// <summary>
        /// Derived from ItemType on every read, so it is not serialized and cannot be set.
        /// </summary>
        [JsonIgnore]
        public bool IsGroupItem => ItemType == ItemType.Group;
        /// <summary>
        /// Prefers the entry marked ShowAsDefault and falls back to the first entry only when the
        /// default's text is null; a default entry with empty text does not fall back and yields
        /// null. Whitespace-only text also becomes null.
        /// </summary>
        public string Description
        {
            get
            {
                var description = Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Description
                    ?? Descriptions?.FirstOrDefault()?.Description;
                return string.IsNullOrWhiteSpace(description) ? null : description;
            }
        }

        public IList<NameDto> LinkedDocuments { get; set; }
        public IList<long> RequirementsIds { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public IList<InStockReservationModel> InStockReservationInfo { get; set; }
        public IList<QtyModel> PurchaseOrderReservationInfo { get; set; }
        public IList<QtyModel> ProductionLineRequestReservationInfo { get; set; }
        public IList<WarehouseQtyModel> TransferRequestReservationInfo { get; set; }

        public IList<OrderTagDto> Tags { get; set; }

        public IList<SaveGiftCardResultModel> GiftCards { get; set; }

        public IList<DamagedItemModel> DamagedItems { get; set; }

        public long? ItemGroupItemId { get; set; }
        public bool HasLinkedFreightBill { get; set; }
        public bool HasAssemblyOrderItem { get; set; }
        public DateTime? EstTimeOfArrival { get; set; }

        public bool SaleGiftCardOrderItem { get; set; }
        public bool IncludeInSOTotal { get; set; }
        public bool IncludeInPDF { get; set; }
        public long? LinkedToItemId { get; set; }
        public decimal? VoidQty { get; set; }

        public bool IsSubtotal { get; set; }

        public string SubtotalDescription { get; set; }
        public decimal? SubtotalAmount { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }
        public IList<NameDto> Pallets { get; set; }
        [JsonIgnore]
        public string DimensionGroupInfo { get; set; }
        public DimensionGroupModel DimensionsGroup { get; set; }
        public bool IsDimensionGroupItem { get; set; }

        public decimal? EstimatedCost { get; set; }
        public decimal? EstimatedExpenseAmount { get; set; }
        public bool UseEstimatedCostOnPo { get; set; }
        public decimal? SplitShipQTY { get; set; }
        public decimal? SplitShipQTYByCase { get; set; }
        public bool HasOpenInvoices { get; set; }
        public decimal? RemainingShipOrderItemQty { get; set; }
        public decimal ScheduledShipOrderItemQty { get; set; }

        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        /// <summary>
        /// Raw semicolon-separated lot names; kept out of JSON and turned into AllocatedLots only
        /// when Map runs.
        /// </summary>
        [JsonIgnore]
        public string AllocatedLotsStr { get; set; }

        public long? DraftWorkOrderId { get; set; }
        public bool? CreateWorkOrder { get; set; }
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }

        /// <summary>
        /// Returns null for assembly-mode groups and when ChildItems is null; otherwise sums Amount
        /// minus DiscountAmount over children that are neither Deleted nor ReversedExpense,
        /// skipping children whose Amount is null. Example: children of 100 with discount 10 and 50
        /// with no discount give 140; no eligible children give 0.
        /// </summary>
        public decimal? GetGroupAmount()
        {
            if (OrderItemGroupMode == OrderItemGroupMode.AssemblyItem) return null;
            return ChildItems?
                .Where(x => x.Status != SaleOrderItemStatus.Deleted && x.Status != SaleOrderItemStatus.ReversedExpense)
                .Sum(x => x.Amount - (x.DiscountAmount ?? 0));
        }

        /// <summary>
        /// Uses undiscounted child amounts divided by the group's Ordered, with Ordered 0 treated
        /// as 1 to avoid dividing by zero. Example: children of 100 and 50 with Ordered 3 give 50,
        /// and with Ordered 0 give 150.
        /// </summary>
        public decimal? GetGroupRate()
        {
            if (OrderItemGroupMode == OrderItemGroupMode.AssemblyItem) return null;
            var groupOrdered = Ordered;
            if (groupOrdered == 0) groupOrdered = 1;
            return ChildItems?
                .Where(x => x.Status != SaleOrderItemStatus.Deleted && x.Status != SaleOrderItemStatus.ReversedExpense)
                .Sum(x => x.Amount) / groupOrdered;
        }

        /// <summary>
        /// Takes the DiscountRate of the first eligible child flagged DiscountAppliedToGroup, so
        /// list order decides when children differ; null when no child qualifies.
        /// </summary>
        public decimal? GetGroupDiscountRate()
        {
            if (OrderItemGroupMode == OrderItemGroupMode.AssemblyItem) return null;
            return ChildItems?
                .Where(x => x.Status != SaleOrderItemStatus.Deleted && x.Status != SaleOrderItemStatus.ReversedExpense &&
                    x.DiscountAppliedToGroup)
                .Select(x => x.DiscountRate)
                .FirstOrDefault();
        }

        /// <summary>
        /// Starts as an empty list so callers can add linked documents without a null check.
        /// </summary>
        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
            = new List<LandedCostOrderLinkedDocumentModel>();

        /// <summary>
        /// Splits on ';', drops duplicates and sorts, so "B;A;B" becomes ["A", "B"]; an empty
        /// segment, as in "A;;B", survives as an empty string and sorts first. When
        /// AllocatedLotsStr is null or empty, AllocatedLots keeps its current value.
        /// </summary>
        public void Map()
        {
            if (!string.IsNullOrEmpty(AllocatedLotsStr))
            {
                AllocatedLots = AllocatedLotsStr.Split(';')
                    .Distinct()
                    .OrderBy(x => x)
                    .ToList();
            }
        }


        /// <summary>
        /// Starts empty, so a line without lots serializes an empty list rather than null.
        /// </summary>
        public IList<string> AllocatedLots { get; set; } = new List<string>();
        public override string ToString()
        {
            return ItemName;
        }
    }

    /// <summary>
    /// Pairs a purchase order item id with a bill item id for landed cost links; either id may be
    /// null.
    /// </summary>
    public class SaleOrderItemLandedCostRelationsDto
    {
        public long? PurchaseOrderItemId { get; set; }
        public long? BillItemId { get; set; }
    }
}
