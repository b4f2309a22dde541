/*
 * Describes one line of a pick order: the item, its quantities, its locations, the ship, sale and
 * transfer orders it serves, and its verification and attention state. Properties marked
 * JsonIgnore are skipped by Newtonsoft.Json when reading and writing JSON, so they can only be
 * filled by direct assignment. MapCustomers turns the paired customer id and name strings into the
 * CustomerNames list. Item and SellingItem share two backing fields, and each falls back to the
 * other's field. GetOrderedQty, GetPickedQty and IsUnderpicked compare what was asked for with
 * what was picked, and null quantities get defaults.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.CartonCBMRules.Interfaces;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemDto : BaseDto, IHaveOrderTags, IUomPickOrderItem, IShortCartonCaseOrderItem, IBrandRelation, IOrderItemCustomData, IDynamicDictionaryAreaSingleRelation
    {
        /// <summary>
        /// Backing field for Item, and also the fallback for SellingItem when _sellingItem is null.
        /// </summary>
        private SellingItemModel _item;
        /// <summary>
        /// Backing field for SellingItem, and also the fallback for Item when _item is null.
        /// Because of this pairing, setting only one of the two properties makes the value readable
        /// through both.
        /// </summary>
        private SellingItemModel _sellingItem;

        public Guid? SectionId { get; set; }

        public long? PickOrderId { get; set; }

        /// <summary>
        /// Starts as an empty list. MapCustomers replaces it only when both CustomerIdsString and
        /// CustomerNamesString are non-empty, so otherwise it keeps whatever was assigned.
        /// </summary>
        public IList<NameDto> CustomerNames { get; set; } = new List<NameDto>();

        public IList<NameDto> CustomerPOs { get; set; } = new List<NameDto>();

        /// <summary>
        /// Semicolon-separated numeric customer ids read by MapCustomers. Each piece must parse as
        /// a long.
        /// </summary>
        [JsonIgnore]
        public string CustomerIdsString { get; set; }

        /// <summary>
        /// Semicolon-separated customer names that MapCustomers pairs with CustomerIdsString by
        /// position.
        /// </summary>
        [JsonIgnore]
        public string CustomerNamesString { get; set; }

        [JsonIgnore]
        public string ShipOrderIdsString { get; set; }

        [JsonIgnore]
        public string ShipOrderNamesString { get; set; }

        [JsonIgnore]
        public string ShipOrderTypesString { get; set; }

        [JsonIgnore]
        public string ShipOrderIsSplittedString { get; set; }

        [JsonIgnore]
        public string ShipOrderAdditionalShipString { get; set; }

        [JsonIgnore]
        public string RouteIdsString { get; set; }

        [JsonIgnore]
        public string RouteNumbersString { get; set; }

        [JsonIgnore]
        public string RouteStopString { get; set; }

        [JsonIgnore]
        public string SaleOrderIdsString { get; set; }

        [JsonIgnore]
        public string SaleOrderNamesString { get; set; }

        [JsonIgnore]
        public string PurchaseOrderIdsString { get; set; }

        [JsonIgnore]
        public string PurchaseOrderNamesString { get; set; }

        [JsonIgnore]
        public string PurchaseOrderVendorIdsString { get; set; }

        [JsonIgnore]
        public string PurchaseOrderVendorNamesString { get; set; }

        [JsonIgnore]
        public string TransferOrderItemIdsString { get; set; }

        [JsonIgnore]
        public string TransferOrderIdsString { get; set; }

        [JsonIgnore]
        public string TransferOrderNamesString { get; set; }

        [JsonIgnore]
        public string CustomerPoNamesString { get; set; }

        public decimal? ScannedQty { get; set; }

        public IList<ShipOrderRouteDto> ShipOrders { get; set; } = new List<ShipOrderRouteDto>();

        public IList<ShipOrderType> ShipOrderTypes { get; set; } = new List<ShipOrderType>();

        /// <summary>
        /// Builds a new list on every read, so adding to the result does not change ShipOrders. It
        /// returns an empty list, never null, when ShipOrders is null or empty. Otherwise it keeps
        /// only the entries whose Route is not null.
        /// </summary>
        public IList<ShipOrderRouteDto> ShipOrdersWithRoute
        {
            get
            {
                if (ShipOrders == null || ShipOrders.Count == 0)
                {
                    return new List<ShipOrderRouteDto>();
                }

                return ShipOrders.Where(x => x.Route != null).ToList();
            }
        }

        [JsonIgnore]
        public string ShipOrderItemsString { get; set; }

        public IList<NameDto> SourceOrders { get; set; } = new List<NameDto>();

        public long? ItemId { get; set; }

        public SellingItemModel Item
        {
            // Reads _item first and falls back to _sellingItem. For example, if only SellingItem
            // was set, Item returns that same model.
            get => _item ?? _sellingItem;

            set => _item = value;
        }

        [Obsolete]
        public SellingItemModel SellingItem
        {
            // The reverse order of Item: it reads _sellingItem first and falls back to _item. The
            // two properties differ only when both fields are set to different models.
            get => _sellingItem ?? _item;

            set => _sellingItem = value;
        }

        public string ItemSku { get; set; }

        public string ItemName { get; set; }

        public ItemType ItemType { get; set; }

        [JsonIgnore]
        public ShipOrderItemStatus RelatedShipOrderItemStatus { get; set; }

        [JsonIgnore]
        public SaleOrderItemStatus RelatedSaleOrderItemStatus { get; set; }

        public NotReserveAllocationSubType RelatedSaleOrderNotReserveAllocationSubType { get; set; }

        public decimal? SaleOrderItemRate { get; set; }

        [JsonIgnore]
        public TransferOrderItemStatus RelatedTransferOrderItemStatus { get; set; }

        public string StatusColor { get; set; }

        public string StatusValue { get; set; }

        public IList<long> ShipOrderItemIds { get; set; } = new List<long>();

        public IList<long> SaleOrderItemIds { get; set; } = new List<long>();

        public IList<long> TransferOrderItemIds { get; set; } = new List<long>();

        /// <summary>
        /// Counts transfer and sale order item ids, treating a null list as zero; ShipOrderItemIds
        /// is not counted. For example, 2 transfer ids and 3 sale ids give 5.
        /// </summary>
        public long LinkedOrderItemsCount => (TransferOrderItemIds?.Count ?? 0) + (SaleOrderItemIds?.Count ?? 0);

        [JsonIgnore]
        public string SaleOrderItemIdsString { get; set; }

        /// <summary>
        /// GetOrderedQty uses this as the ordered amount unless the line is a partial reserved part
        /// that has PickOrderQty set.
        /// </summary>
        public decimal Qty { get; set; }

        public decimal ShipOrderItemNotAvailQty { get; set; }

        public bool IsShipped { get; set; }

        public decimal ShipOrderItemPickedQty { get; set; }

        public decimal AvailableQty { get; set; }

        public decimal AvailableQtyInBaseUom { get; set; }

        public decimal AvailableQtyInStock { get; set; }

        /// <summary>
        /// Null means nothing has been picked yet. GetPickedQty reads it as 0.
        /// </summary>
        public decimal? PickedQty { get; set; }

        /// <summary>
        /// GetOrderedQty uses this in place of Qty only when IsPartialReservedItemPart is true.
        /// </summary>
        public decimal? PickOrderQty { get; set; }

        public decimal? CasePack { get; set; }

        public decimal? OriginalCasePackToPick { get; set; }

        public long? CartonCBMRuleId { get; set; }

        public CartonCBMRuleDto CartonCBMRule { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? CasePerPallet { get; set; }

        public decimal? NumberOfPallets { get; set; }

        public long? InventoryLocationId { get; set; }

        public InventoryLocationDto InventoryLocation { get; set; }

        public InventoryLocationDto DefaultPickLocation { get; set; }

        public IList<InventoryLocationDto> AvailableInStockLocations { get; set; } = new List<InventoryLocationDto>();

        public IList<UserListItemDto> Pickers { get; set; } = new List<UserListItemDto>();

        public IList<NameQtyDto> Lots { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public UnitOfMeasureDto DefaultSetUnitOfMeasure { get; set; }

        public OrderItemCustomDataModel CustomData { get; set; }

        public NameDescriptionDto DynamicDictionaryArea { get; set; }

        public bool IsNotReservedItem { get; set; }

        public bool IsPoFlowItem { get; set; }

        public bool IsPartialReservedItemPart { get; set; }

        public bool VerifiedByScan { get; set; }

        public bool Verified { get; set; }

        public long? VerifiedById { get; set; }

        public string VerifiedByName { get; set; }

        public DateTime? VerifiedDateTime { get; set; }

        public decimal? CasedQty { get; set; }

        public int? Index { get; set; }

        public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }

        public IList<PickOrderItemRelationDto> PickOrderItemRelations { get; set; } = new List<Models.Shared.PickOrder.PickOrderItemRelationDto>();

        public IList<OrderDescriptionDto> Descriptions { get; set; } = new List<OrderDescriptionDto>();

        public List<NameDescriptionDto> Categories { get; set; } = new List<NameDescriptionDto>();

        public List<BrandDto> Brands { get; set; } = new List<BrandDto>();

        public string ConfirmedBarcode { get; set; }

        public IList<OrderNoteDto> Notes { get; set; } = new List<OrderNoteDto>();

        public IList<OrderTagDto> Tags { get; set; } = new List<OrderTagDto>();

        public IList<PickOrderItemPallet> Pallets { get; set; } = new List<PickOrderItemPallet>();

        public IList<SerialNumberLogDto> SerialNumbers { get; set; } = new List<SerialNumberLogDto>();

        public IList<NameDto> PurchaseOrders { get; set; } = new List<NameDto>();

        public IList<NameDto> Vendors { get; set; } = new List<NameDto>();

        public IList<ItemBarcodeDto> BarcodeList { get; set; } = new List<ItemBarcodeDto>();

        /// <summary>
        /// Defaults to true, so a newly built line counts as changeable until something sets it to
        /// false.
        /// </summary>
        public bool CanChange { get; set; } = true;

        public bool NotFound { get; set; }

        public bool FinishedPicking { get; set; }

        [JsonIgnore]
        public string LotIdsString { get; set; }

        [JsonIgnore]
        public string LotNamesString { get; set; }

        [JsonIgnore]
        public string LotQtyString { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public Guid InternalUniqueId { get; set; }

        public bool UseStockFromPreferredLocation { get; set; }

        public bool AttentionNeeded { get; set; }

        public int AttentionNeededReason { get; set; }

        public string AttentionNeededMemo { get; set; }

        public long? AttentionNeededByUserId { get; set; }

        public string AttentionNeededByUserName { get; set; }

        public DateTime? AttentionNeededDate { get; set; }

        public decimal SuggestedToPickQty { get; set; }

        public bool HasProcessedInvoice { get; set; }

        public override string ToString()
        {
            // The label comes from nameof(ItemName), but the value comes from Item's Name, not
            // from the ItemName property. A null Item or InventoryLocation prints as an empty
            // value instead of throwing.
            return $"{nameof(ItemName)}:{Item?.Name} SKU:{ItemSku} {nameof(Index)}:{Index} Location: {InventoryLocation?.Name}";
        }

        public void MapCustomers()
        {
            // Returns without touching CustomerNames when either string is null or empty. Extra
            // names beyond the number of ids are ignored.
            if (string.IsNullOrEmpty(CustomerIdsString) ||
                string.IsNullOrEmpty(CustomerNamesString))
            {
                return;
            }

            // Ids and names are paired by position, and a repeated id keeps only its first entry.
            // For example, "1;2;1" with "A;B;A" pairs 1 with A and 2 with B. An id that isn't a
            // number throws FormatException. If there are fewer names than ids, names[i] throws
            // ArgumentOutOfRangeException.
            var ids = CustomerIdsString.Split(';').Select(long.Parse).ToList();
            var names = CustomerNamesString.Split(';').ToList();
            var customersDto = new List<NameDto>();
            for (var i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                if (customersDto.Any(x => x.Id == id))
                {
                    continue;
                }

                var name = names[i];

                customersDto.Add(new NameDto
                {
                    Id = id,
                    Name = name,
                    BusinessObjectType = OMS.Shared.Common.Enums.BusinessObjectType.Customer,
                });
            }

            // Replaces the whole list, so any entries it held before the call are dropped. Each
            // new entry is tagged with the Customer business object type.
            CustomerNames = customersDto;
        }

        public bool HasPoRequest()
        {
            // A null PurchaseOrders makes the lifted comparison null > 0, which is false, so the
            // method returns false instead of throwing.
            return PurchaseOrders?.Count > 0;
        }

        /// <summary>
        /// Example: a partial reserved part with PickOrderQty 4 and Qty 10 returns 4. The same line
        /// with IsPartialReservedItemPart false returns 10, even though PickOrderQty is set.
        /// </summary>
        public decimal GetOrderedQty()
        {
            if (IsPartialReservedItemPart &&
                PickOrderQty != null)
            {
                return PickOrderQty.Value;
            }
            else
            {
                return Qty;
            }
        }

        public decimal GetPickedQty()
        {
            return PickedQty ?? 0;
        }

        /// <summary>
        /// Example: PickedQty null and an ordered quantity of 10 gives 0 &lt; 10, which is true.
        /// Picking 10 or more returns false, so over-picking does not count as underpicked.
        /// </summary>
        public bool IsUnderpicked()
        {
            return GetPickedQty() < GetOrderedQty();
        }
    }
}
