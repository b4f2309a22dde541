using System.Collections.ObjectModel;
using Newtonsoft.Json;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.ItemReceipt;

/// <summary>
/// One line of an item receipt. A line can head a group of ChildItems, and Copy produces a
/// duplicate without stored ids so it can be saved as a new line.
/// </summary>
public class ItemReceiptItemModel : IdModel, IOrderNoteSource, IOrderDescriptionSource, 
    IBrandRelation, ICategoryRelation, IBaseOrderItemModel, IBaseOrderItemCustomData, IOrderItemCustomData
{
    /// <summary>
    /// Every instance gets a fresh UniqueIdentifier and an empty scan log list, so neither is ever
    /// null on a new object.
    /// </summary>
    public ItemReceiptItemModel()
    {
        // This identifier tells apart lines that have no database Id yet. Copy assigns a new
        // value to the copy.
        UniqueIdentifier = Guid.NewGuid();
        LinkedScanLogIds = new List<long>();
    }

    public Guid UniqueIdentifier { get; set; }

    public long? ItemId { get; set; }

    public int Index { get; set; }

    public SellingItemModel Item { get; set; }

    /// <summary>
    /// ItemName is the item name or description of selected item
    /// </summary>
    public string ItemName { get; set; }
    
    public long? ImageId { get; set; }
    
    /// <summary>
    /// ItemSku is the item sku or description of selected item
    /// </summary>
    public string ItemSku { get; set; }

    /// <summary>
    /// ItemReceiptItemId is the primary key value of this item receipt item record
    /// </summary>
    public long? ItemReceiptItemId { get; set; }
    
    /// <summary>
    /// Qty is the quantity of items received 
    /// </summary>
    public decimal? Qty { get; set; }

    public decimal? ScannedQty { get; set; }
    
    public decimal? DamagedQty { get; set; }

    public decimal? CasePack { get; set; }

    public decimal? QtyCasePack { get; set; }
    
    public decimal? CasePerPallet { get; set; }
    
    public decimal? NumberOfPallets { get; set; }
    
    /// <summary>
    /// QtyInStock is not nullable, so a missing value reads as zero.
    /// </summary>
    public decimal QtyInStock { get; set; }

    public long? CartonCBMRuleId { get; set; }
    
    public CartonCBMRuleDto CartonCBMRule { get; set; }

    /// <summary>
    /// ItemCost is the cost of received item given by the vendor
    /// </summary>
    public decimal? ItemCost { get; set; }
	
    /// <summary>
    /// OriginalItemCost is the cost of received item given by the vendor
    /// </summary>
    public decimal? OriginalItemCost { get; set; }

    /// <summary>
    /// Amount as the multiplication of Qty and Amount
    /// </summary>
    public decimal? Amount { get; set; }

    /// <summary>
    /// Link the parent group item (by using Id of ItemReceiptItem) if current item is child
    /// </summary>
    public long? ParentId { get; set; }

    /// <summary>
    /// Link the PurchaseOrderItemId in IRI Modules
    /// </summary>
    public long? PurchaseOrderItemId { get; set; }
    
    /// <summary>
    /// Qty is the quantity of received items from purchaseOrderItem
    /// </summary>
    public decimal? PurchaseOrderItemQty { get; set; }
	
    /// <summary>
    /// Qty is the quantity of received items from purchaseOrderItem
    /// </summary>
    public decimal? PurchaseOrderItemReceivedQty { get; set; }
    
    /// <summary>
    /// Qty is the quantity of cancelled items from purchaseOrderItem
    /// </summary>
    public decimal? PurchaseOrderItemCancelledQty { get; set; }

    /// <summary>
    /// Qty is the quantity of items from purchaseOrderItem on seller
    /// </summary>
    public decimal? PurchaseOrderItemSellerShippedQty { get; set; }
	
    /// <summary>
    /// PurchaseOrderItemQty - PurchaseOrderItemReceivedQty - PurchaseOrderItemCancelledQty - PurchaseOrderItemSellerShippedQty
    /// </summary>
    public decimal NotReceivedPORQty { get; set; }
    
    /// <summary>
    /// just qty on I-R order items, without caring of I-R order status and date
    /// </summary>
    public decimal NotReceivedToStockQty { get; set; }
    
    public long? PurchaseOrderId { get; set; }

    public string PurchaseOrderNumber { get; set; }

    /// <summary>
    /// GroupId is the group's primary key based on the GroupItemModel
    /// </summary>
    public long? GroupId { get; set; }

    /// <summary>
    /// OrderedInGroup is the full quantity ordered in the group 
    /// </summary>
    public decimal? OrderedInGroup { get; set; }
    
    /// <summary>
    /// Primary Key from Production Scheduling -> Build Schedule List
    /// </summary>
    public long? ProductionSchedulingId { get; set; }
    /// <summary>
    /// This flag marks that the allocation for the line still has to be resolved.
    /// </summary>
    public bool NeedResolveAllocation { get; set; }

    /// <summary>
    /// Link the ContainerLoadOrderItem primary key
    /// </summary>
    public long? ContainerLoadOrderItemId { get; set; }
    
    public decimal? ContainerLoadOrderQty { get; set; }

    /// <summary>
    /// Link the TransferOrderItem primary key
    /// </summary>
    public long? TransferOrderItemId { get; set; }

    /// <summary>
    /// Transfer Orders Items - Item Receipt Items (without FromProduction)
    /// </summary>
    public decimal NotReceivedTransferOrderItemQty { get; set; }

    /// <summary>
    /// Link the Customer primary key (load lastsale price)
    /// </summary>
    public long? CustomerId { get; set; }

    public decimal? SaleOrderItemAvgRate { get; set; }

    /// <summary>
    /// Item's unit of measure
    /// </summary>
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public InventoryLocationDto InventoryLocation { get; set; }
    
    public ObservableCollection<OrderNoteModel> Notes { get; set; }

    public List<OrderDescriptionModel> Descriptions { get; set; }
    
    public IList<ResolveItemAllocationInfo> AllocationInfo { get; set; }
    
    public WarehouseQtyModel CreatePOForStock { get; set; }

    public List<BrandDto> Brands { get; set; }

    public List<NameDescriptionDto> Categories { get; set; }

    public IList<ItemReceiptItemModel> ChildItems { get; set; }

    public bool IsHeader { get; set; }
    
    public IList<DamagedItemModel> DamagedItems { get; set; }

    public bool LinkedToCLT { get; set; }

    public bool IsVendorDescriptionSet { get; set; }
    public bool FromProduction { get; set; }
    
    public decimal? AssemblyOrderQty { get; set; }
    
    public long? ShipOrderItemId { get; set; }

    /// <summary>
    /// Tags is a list with labels added by user, which are related to current Item Receipt Item
    /// </summary>
    public ObservableCollection<TagModel> Tags { get; set; }
    
    
    public OrderItemGroupMode OrderItemGroupMode { get; set; }

    /// <summary>
    /// This property contain qty info of sale order(not saved in db)
    /// </summary>
    public IList<QtyModel> SaleOrderQtyInfo { get; set; }
    
    /// <summary>
    /// This property contain qty info of sale order(not saved in db) that are not received yet
    /// </summary>
    public IList<QtyModel> NotReceivedSaleOrderQtyInfo { get; set; }
    public IList<SaleOrderCustomerShortDto> SaleOrders { get; set; }
    public IList<NameDto> ShipOrders { get; set; }
    public PalletListDto Pallet { get; set; }

    public OrderItemCustomDataModel CustomData { get; set; }
    
    public NameDescriptionDto DynamicDictionaryArea { get; set; }

    /// <summary>
    /// Subtotal lines use SubtotalAmount and SubtotalDescription instead of item values.
    /// </summary>
    public bool IsSubtotal { get; set; }
    
    public decimal? SubtotalAmount { get; set; }
    
    public string SubtotalDescription { get; set; }

    public DimensionGroupModel DimensionsGroup { get; set; }
    public bool IsDimensionGroupItem { get; set; }

    /// <summary>
    /// IDs of sale orders(IR is from Transfer) or shipping orders(IR is from SO)
    /// </summary>
    public IList<long>? SaleShipOrderItemIds { get; set; }
    public IList<ItemReceiptItemLocationInfoModel> LocationInfo { get; set; }

    /// <summary>
    /// This is excluded from JSON. It is never sent out, and Copy resets it to the empty list built
    /// by the constructor.
    /// </summary>
    [JsonIgnore]
    public IList<long> LinkedScanLogIds { get; set; }

    public long? PalletId { get; set; }

    public long? InventoryLocationId { get; set; }

    /// <summary>
    /// The scan log the line was created from, if any.
    /// </summary>
    public OMS.Models.Shared.ScanLogHistory.ScanExceptionDto ScanLog { get; set; }

    /// <summary>
    /// The header line of a merged group; its sub lines carry the group's GroupId.
    /// </summary>
    public bool IsGroupHeader { get; set; }

    /// <summary>
    /// The footer line closing a merged group.
    /// </summary>
    public bool IsGroupFooter { get; set; }

    /// <summary>
    /// The grade of the damage found on the line's goods (the damage type of its largest damaged
    /// quantity).
    /// </summary>
    public string Grade { get; set; }

    /// <summary>
    /// The number (name) of the line's item.
    /// </summary>
    [JsonIgnore]
    public string ItemNumber => Item?.Name ?? ItemName;

    /// <summary>
    /// The quantity received on this receipt (Qty).
    /// </summary>
    [JsonIgnore]
    public decimal? QuantityThisShipment => Qty;

    /// <summary>
    /// The warehouse location the line is received into.
    /// </summary>
    [JsonIgnore]
    public string WHS => InventoryLocation?.Name;

    /// <summary>
    /// Sums Amount over the child lines, skipping null amounts. It returns null when ChildItems is
    /// null and 0 when the list is empty.
    /// </summary>
    public decimal? GetGroupAmount()
    {
        return ChildItems?.Sum(x=> x.Amount);
    }
    /// <summary>
    /// This is the group amount divided by this line's Qty. A null or zero Qty counts as 1, so the
    /// result is never a divide-by-zero. For example, child amounts 30 and 20 with Qty 4 give 12.5.
    /// </summary>
    public decimal? GetGroupRate()
    {
        var qty = Qty ?? 1;
        if (qty == 0)
        {
            qty = 1;
        }
        // The result is null when ChildItems is null.
        return ChildItems?.Sum(x => x.Amount) / qty;
    }

    /// <summary>
    /// Makes a deep copy through a Newtonsoft round trip, then clears ids so that saving the copy
    /// inserts new rows instead of updating the source's rows. Properties marked JsonIgnore, and
    /// anything that does not serialize, are not carried over.
    /// </summary>
    public ItemReceiptItemModel Copy()
    {
        var newItem = JsonConvert.DeserializeObject<ItemReceiptItemModel>(JsonConvert.SerializeObject(this));
        // A null result from deserialization is treated as a failed copy. The source Id is
        // included in the message to help tracing.
        if (newItem == null)
        {
            throw new InvalidOperationException($"Error copying item receipt item model. Src id '{Id}'.");
        }

        // Ids of nested notes, tags and descriptions are cleared too. Null entries in those lists
        // are skipped.
        newItem.Id = null;
        newItem.UniqueIdentifier = Guid.NewGuid();
        if (newItem.Notes != null)
        {
            foreach (var note in newItem.Notes)
            {
                if (note != null)
                {
                    note.Id = null;
                }
            }
        }

        if (newItem.Tags != null)
        {
            foreach (var tag in newItem.Tags)
            {
                if (tag != null)
                {
                    tag.Id = null;
                }
            }
        }

        if (newItem.Descriptions != null)
        {
            foreach (var description in newItem.Descriptions)
            {
                if (description != null)
                {
                    description.Id = null;
                }
            }
        }

        // Child lines lose both Id and GroupId, so they are not tied to the source's stored group.
        // A null child entry would throw here, unlike the other lists.
        if (newItem.ChildItems != null)
        {
            foreach (var childItem in newItem.ChildItems)
            {
                // Grandchildren, and the children's own notes, tags and descriptions, keep their
                // ids.
                childItem.GroupId = null;
                childItem.Id = null;
                childItem.UniqueIdentifier = Guid.NewGuid();
            }
        }
        
        return newItem;
    }
}
