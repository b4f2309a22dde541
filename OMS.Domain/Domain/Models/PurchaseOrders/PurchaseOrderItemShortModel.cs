/*
 * Represents one purchase order line with its item, quantities, costs, amounts, status, grouping,
 * notes, tags, descriptions, warehouses, landed cost and attention data. Each instance gets its
 * own InternalUniqueId at construction, and both copy methods keep that id while Copy drops the
 * database Id. Description is derived from Descriptions rather than stored. GetGroupAmount and
 * GetGroupRate total a child list the caller passes in. Clone gives a shallow copy sharing every
 * reference with the source, while Copy makes a JSON round-trip copy with the ids of the line, its
 * tags, its direct children and their tags cleared.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using System.Collections.ObjectModel;

namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderItemShortModel : IdModel, IOrderNoteSource, ICloneable, IOrderDescriptionSource, IBaseOrderItemModel, IBaseOrderItemCustomData
{
    /// <summary>
    /// Runs for new instances and also when Newtonsoft rebuilds one in Copy; MemberwiseClone in
    /// Clone skips it, so a clone keeps the source's Guid.
    /// </summary>
    public PurchaseOrderItemShortModel()
    {
        InternalUniqueId = Guid.NewGuid();
    }

    public long? ItemId { get; set; }
    public int Index { get; set; }
    public SellingItemModel Item { get; set; }
    public PurchaseOrderItemStatus Status { get; set; }

    [ComparerFormat(TemplateCode = "CostChangedComparison", FormattingType = ComparerFormattingType.Custom)]
    public decimal? ItemCost { get; set; }
    public decimal? OriginalItemCost { get; set; }
    public decimal? Qty { get; set; }
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public decimal? OriginalProcessedQty { get; set; }
    public decimal? AvailableQty { get; set; }

    [ComparerFormat(TemplateCode = "AmountChangedComparison", FormattingType = ComparerFormattingType.Custom)]
    public decimal? Amount { get; set; }
    public bool IsDropShip { get; set; }
    public decimal? ReceivedQty { get; set; }
    public decimal? CancelledQty { get; set; }
    public decimal? SellerShippedQty { get; set; }
    public decimal? ReturnQty { get; set; }
    public decimal? ShippedQty { get; set; }
    public DateTime? EstTimeOfArrival { get; set; }
    public decimal? QtyReservedToStock { get; set; }
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public long[] MergedItemIds { get; set; }
    public long SLTCount { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }
    public int OpenUserTasksCount { get; set; }
    public decimal CltQty { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public CartonCBMRuleDto CartonCBMRule { get; set; }
    /// <summary>
    /// GetGroupAmount and GetGroupRate do not read this list; callers pass the children in. Copy
    /// clears the ids of these direct children.
    /// </summary>
    public List<PurchaseOrderItemShortModel> ChildItems { get; set; }
    public ObservableCollection<OrderNoteModel> Notes { get; set; }
    public ObservableCollection<TagModel> Tags { get; set; }

    public Guid InternalUniqueId { get; set; }

    /// <summary>
    /// Read-only and computed on each read, so Copy's JSON round trip does not restore it; the copy
    /// derives it from its own Descriptions.
    /// </summary>
    public string Description
    {
        get
        {
            // Takes the first description flagged ShowAsDefault, and a null list, no flagged entry
            // or blank text all give null. For example, flagged texts "  " then "Red" give null,
            // because only the first match is read.
            var text = Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;
            if (!string.IsNullOrWhiteSpace(text)) return text;
            return null;
        }
    }

    public List<OrderDescriptionModel> Descriptions { get; set; }

    public IList<PurchaseOrderItemWarehousesInfo> WarehouseInfos { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public PurchaseOrderItemLinkToCltModel LinkToClt { get; set; }

    /// <summary>
    /// The lines of the group this line heads.
    /// </summary>
    public IList<PurchaseOrderItemShortModel> PurchaseOrderItemGroupItems { get; set; } = new List<PurchaseOrderItemShortModel>();

    // What is left to order of the request the line came from.

    /// <summary>
    /// The chosen configuration options of the item, as text.
    /// </summary>
    public string SellingItemConfigOptions { get; set; }

    /// <summary>
    /// The chosen pricing options of the item, as text.
    /// </summary>
    public string SellingItemPricingOptions { get; set; }

    /// <summary>
    /// The requested amount not yet ordered.
    /// </summary>
    public decimal? RemainderRequestedAmount { get; set; }

    /// <summary>
    /// The requested quantity not yet ordered.
    /// </summary>
    public decimal? RemainderRequestedQty { get; set; }

    /// <summary>
    /// The line's position in its order.
    /// </summary>
    public int? RowNumber { get; set; }

    /// <summary>
    /// Where in the warehouse the line's quantity is put.
    /// </summary>
    public IList<PurchaseOrderItemLocationAllocationModel> InventoryLocationAllocations { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> BillLandedCostDocuments { get; set; }
    public OrderItemCustomDataModel CustomData { get; set; }
    public NameDescriptionDto DynamicDictionaryArea { get; set; }
    /// <summary>
    /// BillLandedCostPerItemAmount and BillLandedCostAmount are non-nullable and read 0 when unset,
    /// unlike the nullable amounts above.
    /// </summary>
    public decimal BillLandedCostPerItemAmount { get; set; }
    public decimal BillLandedCostAmount { get; set; }
    public OrderItemGroupMode OrderItemGroupMode { get; set; }
    public bool IsAssemblyItemChild { get; set; }
    public PurchaseOrderItemProductionStatus ProductionStatus { get; set; }
    public decimal QuantityOnPurchaseOrders { get; set; }
    public decimal TotalQuantityOnPurchaseOrders { get; set; }
    public bool IsVendorDescriptionSet { get; set; }
    public long? BasedOnPurchaseOrderItemId { get; set; }
    public decimal? Weight { get; set; }

    public IList<long> SaleOrderItemIds { get; set; }

    public bool IsSubtotal { get; set; }
    public string SubtotalDescription { get; set; }
    public decimal? SubtotalAmount { get; set; }
    public DimensionGroupModel DimensionsGroup { get; set; }
    public bool IsDimensionGroupItem { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    /// <summary>
    /// The line a pasted line was copied from.
    /// </summary>
    public long? CopyCutPasteParentId { get; set; }

    /// <summary>
    /// When the line and its status were last changed on the server; a pasted copy clears them so
    /// it is not checked against the source's state.
    /// </summary>
    public DateTime? PurchaseOrderPoItemLastModifiedTimestamp { get; set; }
    public DateTime? PurchaseOrderItemStatusLastModifiedTimestamp { get; set; }

    /// <summary>
    /// The orders the line is connected to.
    /// </summary>
    public IList<ConnectedObjectDto> ConnectedItems { get; set; }

    public override string ToString()
    {
        // Falls back to the type name when Item or its Name is null.
        return Item?.Name ?? base.ToString();
    }

    /// <summary>
    /// Shallow copy: Item, Notes, Tags, ChildItems and other references are shared with the source,
    /// and Id and InternalUniqueId are kept, unlike in Copy.
    /// </summary>
    public object Clone() => MemberwiseClone();

    /// <summary>
    /// Sums Amount over the given children, skipping Cancelled ones. A null list gives null, while
    /// an empty list or all-null amounts give 0 because Sum over decimal? ignores nulls. For
    /// example, amounts 10, null and a cancelled 5 give 10.
    /// </summary>
    public decimal? GetGroupAmount(IList<PurchaseOrderItemShortModel> childItems)
    {
        if (childItems == null) return null;
        return childItems
            .Where(x => x.Status != PurchaseOrderItemStatus.Cancelled)
            .Sum(x => x.Amount);
    }

    /// <summary>
    /// Divides the group amount by this line's own Qty, treating null or 0 as 1 to avoid division
    /// by zero. For example, children totaling 120 with Qty 4 give 30, and with Qty 0 the rate is
    /// 120. A null child list gives null.
    /// </summary>
    public decimal? GetGroupRate(IList<PurchaseOrderItemShortModel> childItems)
    {
        var qty = Qty == null || Qty == 0 ? 1 : Qty.Value;
        return GetGroupAmount(childItems) / qty;
    }

    public PurchaseOrderItemShortModel Copy()
    {
        // Deep copy made by serializing to JSON and back with default Newtonsoft settings, so only
        // properties Newtonsoft writes and can set come across, and the copy shares no objects
        // with the source.
        var copy = Newtonsoft
            .Json.JsonConvert.DeserializeObject<PurchaseOrderItemShortModel>(
                Newtonsoft.Json.JsonConvert.SerializeObject(this)
            );

        if (copy is null)
        {
            throw new InvalidOperationException($"Error copying PO short item model. Src id '{Id}'.");
        }

        // The copy gets no database Id, and below its tags and direct children lose theirs, so it
        // carries none of the source's Ids.
        copy.Id = null;

        if (copy.Tags != null)
        {
            foreach (var tag in copy.Tags)
            {
                if (tag != null)
                {
                    tag.Id = null;
                }
            }
        }

        // Sets the source's tracking Guid explicitly rather than relying on the JSON value
        // replacing the one the constructor made, so source and copy share InternalUniqueId while
        // their Ids differ.
        copy.InternalUniqueId = InternalUniqueId;

        // Only direct children are reset; ids deeper in ChildItems and in
        // PurchaseOrderItemGroupItems keep their serialized values.
        if (copy.ChildItems != null)
        {
            foreach (var childItem in copy.ChildItems)
            {
                childItem.Id = null;

                if (childItem.Tags != null)
                {
                    foreach (var tag in childItem.Tags)
                    {
                        if (tag != null)
                        {
                            tag.Id = null;
                        }
                    }
                }
            }
        }

        return copy;
    }
}
