/*
 * Describes one purchase order line: cost, quantities, unit of measure, related documents and
 * custom data, with ChildItems for group header lines. Read-only properties derive backordered,
 * cancelled and in-transit quantities from the stored Qty, ReceivedQty, CancelledQty and
 * SellerShippedQty. In those formulas a null quantity counts as zero and each result is floored at
 * zero. GetGroupAmount and GetGroupRate total the Amount of non-deleted children for a group line.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.PurchaseOrder;

public class PurchaseOrderItemDto : BaseDto, IUomPurchaseOrderItem, ITargetNotes, ITargetOrderDescription, ICategoryRelation, IBrandRelation, ICasedUnitOfMeasureOrderItem,
    IHaveOrderTags, IOrderItemCustomData, IDynamicDictionaryAreaSingleRelation, IOrderItem, IAttentionTarget
{
    /// <summary>
    /// Has no setter and gets a new Guid in the constructor, so every instance has its own id even
    /// before it is saved.
    /// </summary>
    public Guid InternalId { get; }
    public Guid? SectionId { get; set; }
    public PurchaseOrderItemDto()
    {
        this.InternalId = Guid.NewGuid();
    }

    public long? PurchaseOrderId { get; set; }
    public long? ItemId { get; set; }

    public int Index { get; set; }

    public SellingItemModel Item { get; set; }

    public PurchaseOrderItemStatus Status { get; set; }

    public decimal? OriginalItemCost { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? Qty { get; set; }
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public CartonCBMRuleDto CartonCBMRule { get; set; }
    public decimal? OriginalProcessedQty { get; set; }
    public decimal? AvailableQty { get; set; }
    public decimal Amount { get; set; }

    public bool IsDropShip { get; set; }
    public decimal? ReceivedQty { get; set; }
    public decimal? CancelledQty { get; set; }
    public decimal? SellerShippedQty { get; set; }

    /// <summary>
    /// True whenever SellerShippedQty has a value, including zero.
    /// </summary>
    public bool HasSellerFulfillment => this.SellerShippedQty.HasValue;
    /// <summary>
    /// True only for a cancelled quantity above zero; null counts as zero.
    /// </summary>
    public bool HasSellerCancellation => this.CancelledQty.GetValueOrDefault() > 0;

    /// <summary>
    /// Quantity received beyond what was left after cancellation; zero unless something was
    /// cancelled. Example: Qty 10, CancelledQty 4, ReceivedQty 8 leaves 6 expected, so 2 extra were
    /// accepted.
    /// </summary>
    public decimal AcceptedExtraQty =>
        !this.HasSellerCancellation
            ? 0
            : Math.Max(0, (this.ReceivedQty ?? 0) - ((this.Qty ?? 0) - (this.CancelledQty ?? 0)));

    /// <summary>
    /// Cancellation reduced by the accepted extra; in the example above, 4 − 2 gives 2.
    /// </summary>
    public decimal EffectiveCancelledQty => Math.Max(0, (this.CancelledQty ?? 0) - this.AcceptedExtraQty);

    /// <summary>
    /// Without seller fulfillment: Qty minus received plus the raw cancelled quantity, e.g. 10 − (3
    /// + 2) = 5. With it, the larger of shipped and received counts, and the effective cancellation
    /// is used: Qty 10, shipped 6, received 4, cancelled 2 gives 10 − 6 − 2 = 2.
    /// </summary>
    public decimal BackorderedQty =>
        !this.HasSellerFulfillment
            ? Math.Max(0, (this.Qty ?? 0) - ((this.ReceivedQty ?? 0) + (this.CancelledQty ?? 0)))
            : Math.Max(0, (this.Qty ?? 0) - Math.Max(this.SellerShippedQty ?? 0, this.ReceivedQty ?? 0) -
                          this.EffectiveCancelledQty);

    /// <summary>
    /// Shipped by the seller but not yet received, e.g. 6 shipped and 4 received gives 2; null
    /// shipped gives 0.
    /// </summary>
    public decimal ShippedNotReceivedQty => Math.Max(0, (this.SellerShippedQty ?? 0) - (this.ReceivedQty ?? 0));

    public decimal? ReturnQty { get; set; }
    public decimal? ShippedQty { get; set; }
    public decimal? QtyReservedToStock { get; set; }
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }

    [JsonIgnore] public long? UnitOfMeasureId { get; set; }
    [JsonIgnore] public long? UnitOfMeasureSetId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }
    public decimal CltQty { get; set; }

    public long SLTCount { get; set; }

    public int OpenUserTasksCount { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    public IList<OrderTagDto> Tags { get; set; }

    public IList<OrderDescriptionDto> Descriptions { get; set; }
    /// <summary>
    /// Uses the first description flagged ShowAsDefault; blank or whitespace text becomes null, so
    /// callers see either real text or null.
    /// </summary>
    public string Description
    {
        get
        {
            var description = this.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Description;
            return string.IsNullOrWhiteSpace(description) ? null : description;
        }
    }

    public IList<PurchaseOrderRequestShortModel> Requests { get; set; }

    public List<BrandDto> Brands { get; set; }

    public List<NameDescriptionDto> Categories { get; set; }

    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }

    public IList<LandedCostLinkedToOrderItemDocumentModel> BillLandedCostDocuments { get; set; }
    public OrderItemCustomDataModel CustomData { get; set; }

    public NameDescriptionDto DynamicDictionaryArea { get; set; }   

    public decimal BillLandedCostPerItemAmount { get; set; }
    public decimal BillLandedCostAmount { get; set; }

    public IList<PurchaseOrderItemDto> ChildItems { get; set; }

    /// <summary>
    /// True only when ChildItems holds at least one entry; null or empty means a plain line.
    /// </summary>
    public bool IsHeader => this.ChildItems != null && this.ChildItems.Any();
    public decimal QuantityOnPurchaseOrders { get; set; }
    public decimal TotalQuantityOnPurchaseOrders { get; set; }
    public decimal? InStock { get; set; }
    /// <summary>
    /// Bill item ids are held only in memory; [JsonIgnore] keeps both forms out of JSON.
    /// </summary>
    [JsonIgnore] public string BillItemIdsStr { get; set; }
    [JsonIgnore] public IList<long> BillItemIds { get; set; }
    public OrderItemGroupMode OrderItemGroupMode { get; set; }
    /// <summary>
    /// Requires both a GroupId and AssemblyItem group mode.
    /// </summary>
    [JsonIgnore]
    public bool IsAssemblyItemChild => GroupId.HasValue && OrderItemGroupMode == OrderItemGroupMode.AssemblyItem;
    public PurchaseOrderItemProductionStatus ProductionStatus { get; set; }
    public decimal? Weight { get; set; }

    public DateTime? EstTimeOfArrival { get; set; }

    public bool IsSubtotal { get; set; }

    public string SubtotalDescription { get; set; }

    public decimal? SubtotalAmount { get; set; }

    [JsonIgnore]
    public string DimensionGroupInfo { get; set; }
    public DimensionGroupModel DimensionsGroup { get; set; }
    public bool IsDimensionGroupItem { get; set; }
    
    public long? BasedOnPurchaseOrderItemId { get; set; }
    
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    /// <summary>
    /// Sums Amount over the passed list, not over this.ChildItems, skipping Deleted children; a
    /// null list gives null and an empty list gives 0.
    /// </summary>
    public decimal? GetGroupAmount(IList<PurchaseOrderItemDto> childItems)
    {
        return childItems?.Where(x => x.Status != PurchaseOrderItemStatus.Deleted).Sum(x => x.Amount);
    }
        
    /// <summary>
    /// Divides the non-deleted child total by this line's Qty, using 1 when Qty is null or zero so
    /// the division cannot fail. Example: children 30 + 20 with Qty 5 give 10, and with Qty 0 give
    /// 50.
    /// </summary>
    public decimal? GetGroupRate(IList<PurchaseOrderItemDto> childItems)
    {
        var kitEachItemCount = 1;
        var qty = (this.Qty ?? 0) == 0 ? kitEachItemCount : this.Qty.Value;
        var amount = childItems?.Where(x => x.Status != PurchaseOrderItemStatus.Deleted).Sum(x => x.Amount);
        return amount / qty;
    }


}
