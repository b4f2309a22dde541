using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Workspace;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Schedule.Shipping;

/// <summary>
/// Shipping scheduling document dto
/// </summary>
public class ShippingSchedulingDto : BaseDto, IBrandRelation, ICategoryRelation, ITargetNotes, IHaveAddress, ILineAttentionListTarget, IOpenUserTasksDto
{
    #region ILineAttentionListTarget

    /// <summary>
    /// The attention list identifies this row by its ship order id, so rows wrapping a sale or
    /// transfer order without a ship order expose a null id here.
    /// </summary>
    long? ILineAttentionListTarget.Id => ShipOrderId;

    #endregion ILineAttentionListTarget

    /// <summary>
    /// If converted from sale order or transfer order - show order type information
    /// </summary>
    public long? SourceOrderId { get; set; }
    /// <summary>
    /// If converted from sale order or transfer order - show order number.
    /// </summary>
    public string SourceOrderNumber { get; set; }
    /// <summary>
    /// If converted from sale order or transfer order - show order type (sale or transfer).
    /// </summary>
    public BusinessObjectType SourceOrderType { get; set; }

    /// <summary>
    /// Only meaningful when the row was converted from a sale or transfer order.
    /// </summary>
    public DateTime? SourceOrderDate { get; set; }

    public DateTime? ShipDate { get; set; }
    public DateTime? RequestedShipDate { get; set; }
    public string CustomerPO { get; set; }

    public long? ShipOrderId { get; set; }

    /// <summary>
    /// Row entity type is used for sorting type. Scheduled row order can be a real ShipOrder or virtual ShipOrder wrapping SaleOrder or TransferOrder
    /// </summary>
    public BusinessObjectType RowEntityType { get; set; }
    /// <summary>
    /// row entity id is used for sorting. Scheduled row order can be a real ShipOrder or virtual ShipOrder wrapping SaleOrder or TransferOrder
    /// </summary>
    public long RowEntityId { get; set; }

    /// <summary>
    /// Raw stored value; the typed RoutePickupStage below is cast from it, so an undefined number
    /// still casts without error.
    /// </summary>
    public int? RoutePickupStageValue { get; set; }
    /// <summary>
    /// One of picking / loading / delivery values assigned manually.
    /// Only real (ID > 0) ship orders have this value.
    /// </summary>
    public RoutePickupStage? RoutePickupStage => (RoutePickupStage?)RoutePickupStageValue;

    /// <summary>
    /// Raw stored value behind the typed ShippingRouteStatus below; null means no calculated
    /// status.
    /// </summary>
    public int? ShippingRouteStatusValue { get; set; }
    /// <summary>
    /// Calculated ShippingRoute status (availability for PickUp).
    /// </summary>
    public ShippingRouteStatus? ShippingRouteStatus => (ShippingRouteStatus?)ShippingRouteStatusValue;

    /// <summary>
    /// True when order belongs to route with pickup stage "In Transit".
    /// </summary>
    public bool IsRouteInTransit => RoutePickupInTransitRule.IsRouteInTransit(ShippingRouteId, ShippingRouteStatus, RoutePickupStage);

    /// <summary>
    /// Tag name assigned manually from route details tab "Route Tags".
    /// </summary>
    public string RoutePickupTagName { get; set; }
    /// <summary>
    /// Tag color assigned manually from route details tab "Route Tags".
    /// </summary>
    public string RoutePickupTagColor { get; set; }
    /// <summary>
    /// True if item can be added to new route
    /// </summary>
    public bool IsReadyToPick { get; set; }
    /// <summary>
    /// "Pick" only possible if it is added to scheduling and some items are ready to pick from warehouse 
    /// </summary>
    public bool CanPick { get; set; }

    /// <summary>
    /// Row entity type and id, not this number, drive sorting.
    /// </summary>
    public string ShipOrderNumber { get; set; }

    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string CustomerDisplayName { get; set; }

    public string ShipTo { get; set; }

    /// <summary>
    /// Total is used only for metal order
    /// </summary>
    public decimal? Total { get; set; }

    /// <summary>
    /// Free input text field. Invoice number submitted by user.
    /// </summary>
    public string AmountToCollect { get; set; }
    /// <summary>
    /// Dispatching date.
    /// </summary>
    public DateTime? PreShippingDate { get; set; }
    /// <summary>
    /// Shipping date for sale_order (here titled schedule date). Is required for ship order.
    /// </summary>
    public DateTime? ShippingScheduleDate { get; set; }

    /// <summary>
    /// ConfirmById and ConfirmByName identify who set Confirm.
    /// </summary>
    public bool Confirm { get; set; }
    public long? ConfirmById { get; set; }
    public string ConfirmByName { get; set; }

    public string PaymentTerm { get; set; }

    /// <summary>
    /// Trick for hidden mapping, that list can't see
    /// </summary>
    [JsonIgnore]
    public long? ShippingZoneId { get; set; }
    /// <summary>
    /// Serialized in place of the ignored ShippingZoneId.
    /// </summary>
    public NameDto ShippingZone { get; set; }

    /// <summary>
    /// Trick for hidden mapping, that list can't see
    /// </summary>
    [JsonIgnore]
    public long? TruckId { get; set; }
    /// <summary>
    /// Serialized in place of the ignored TruckId.
    /// </summary>
    public NameDto Truck { get; set; }

    /// <summary>
    /// Trick for hidden mapping, that list can't see
    /// </summary>
    [JsonIgnore]
    public long? DriverId { get; set; }
    /// <summary>
    /// Serialized in place of the ignored DriverId.
    /// </summary>
    public DriverListDto Driver { get; set; }

    /// <summary>
    /// Stop position on the route, held as a decimal like ScheduleShippingContract.Stop.
    /// </summary>
    public decimal? StopName { get; set; }
    public ShipOrderStatus ShipOrderStatus { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
    public PickedStatus PickedStatus { get; set; }
    public QcSubStatus QcSubStatus { get; set; }
    public HoldOnStatus HoldOnStatus { get; set; }
    public bool OverrideAdminApproved { get; set; }
    public SaleOrderInventoryStatus InventoryStatus { get; set; }
    public ShipOrderPalletAssignStatus PalletAssignStatus { get; set; }

    /// <summary>
    /// Order hold reason
    /// </summary>
    public OrderHoldOnReason HoldOnReason { get; set; }
    /// <summary>
    /// Free text kept alongside HoldOnReason.
    /// </summary>
    public string ManualHoldOnReasonText { get; set; }
    public DateTime? InventoryAvailable { get; set; }
    public bool IsPacked { get; set; }
    public bool UnRead { get; set; }

    /// <summary>
    /// For SaleOrder / Shipping / Done route it will be To_Warehouse; For PickOrder / Picking / Scheduled - From_Warehouse
    /// </summary>
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }

    /// <summary>
    /// Non-nullable, so an unmapped value serializes as DateTime.MinValue.
    /// </summary>
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Ltl
    /// </summary>
    public SaleOrderLTLStatus SaleOrderLTLStatus { get; set; }
    public string SaleOrderLTLCarrierName { get; set; }
    
    public string CarrierName { get; set; }

    /// <summary>
    /// Shipping pallets which are assigned to current shipping order
    /// </summary>
    public IList<NameDto> Pallets { get; set; }

    public string Note { get; set; }


    /// <summary>
    /// Note holds a single text; Notes holds the note list.
    /// </summary>
    public IList<OrderNoteDto> Notes { get; set; }
    public bool VendorPickUpOrder { get; set; }
    /// <summary>
    /// shipping label Ref Number
    /// </summary>
    public string RefNumber { get; set; }
    /// <summary>
    /// shipping label pickup Number
    /// </summary>
    public string PickupNumber { get; set; }
    public string ScacCode { get; set; }

    /// <summary>
    /// Linked from sale order or scheduling documents (sales order / scheduling)
    /// </summary>
    public IList<NameDto> LinkedDocuments { get; set; }

    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    public decimal TotalQty { get; set; }
    public decimal TotalShipQty { get; set; }
    public decimal TotalWeight { get; set; }
    public decimal TotalCartons { get; set; }
    public decimal TotalPallets { get; set; }
    public decimal TotalCBM { get; set; }
    public int ItemsQty { get; set; }
    public bool PrintDifferentBol { get; set; }

    /// <summary>
    /// All packages printed for order
    /// </summary>
    public bool Printed { get; set; }
    /// <summary>
    /// All packages has any labels
    /// </summary>
    public bool HasLabel { get; set; }
    /// <summary>
    /// All pallets and shipping labels have files and packages (or item) was printed.
    /// </summary>
    public bool CanCreateLabel { get; set; }

    /// <summary>
    /// In order to avoid showing order in pick list I've created this field.
    /// Cross used and sent messages about how this field is used in shipping order
    /// </summary>
    public bool DisallowShipPartially { get; set; }

    public ShipOrderType ShipOrderType { get; set; }

    public bool HasNotPickedItems { get; set; }

    /// <summary>
    /// Together with ShippingRouteStatus and RoutePickupStage this feeds IsRouteInTransit.
    /// </summary>
    public long? ShippingRouteId { get; set; }
    public string ShippingRouteNumber { get; set; }
    public int ShippingRouteCount { get; set; }

    public bool HoldOrder { get; set; }


    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    /// <summary>
    /// Not stored; set when the row is built.
    /// </summary>
    public bool IsFailedEmail { get; set; } // calculated field

    public string CreatedBy { get; set; }
    public NameDto Invoice { get; set; }
    public decimal? InvoiceTotal { get; set; }
    /// <summary>
    /// List of all invoices linked to the document (for individual use the main invoice list)
    /// </summary>
    public IList<InvoiceOrderShortInfoDto> AllInvoices { get; set; }

    public WorkspaceStatusNameDto ProjectStatus { get; set; }
    public decimal? InvoiceOpenBalance { get; set; }

    /// <summary>
    /// Ignored in JSON; OrderChecklist carries the serialized value.
    /// </summary>
    [JsonIgnore]
    public long? OrderChecklistId { get; set; }
    public OrderChecklistDto OrderChecklist { get; set; }

    /// <summary>
    /// Sale / Transfer order Addresses
    /// </summary>
    [JsonIgnore]
    public IList<OrderAddressDto> OrderAddresses { get; set; }

    public IList<UserListItemDto> SuggestedPickers { get; set; }
    public IList<UserListItemDto> SuggestedCheckers { get; set; }
    public bool AddOn { get; set; }

    /// <summary>
    /// Document tag, separate from the route pickup tag set on route details.
    /// </summary>
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }

    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public string AttentionNeededUserName { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }

    /// <summary>
    /// Route this document was created from, which can differ from ShippingRouteId.
    /// </summary>
    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }

    /// <summary>
    /// Pick order attention summary fields (populated for pick_order rows).
    /// </summary>
    public bool PickOrderAttentionNeeded { get; set; }
    public string PickOrderAttentionMemo { get; set; }
    public string PickOrderAttentionByUserName { get; set; }
    public DateTime? PickOrderAttentionDate { get; set; }
    public bool HasPickOrderItemAttentionNeeded { get; set; }
    public string PickOrderItemAttentionSummary { get; set; }
    /// <summary>
    /// Starts as an empty list so callers can add lines without a null check.
    /// </summary>
    public IList<PickOrderItemAttentionLineModel> PickOrderItemAttentionDetails { get; set; } = new List<PickOrderItemAttentionLineModel>();

    /// <summary>
    /// Starts empty rather than null, like the other attention and task lists.
    /// </summary>
    public IList<ShipOrderFulfillmentModel> FulfillmentInfos { get; set; } = new List<ShipOrderFulfillmentModel>();
    public OrderRestrictionInfoDto RestrictionInfo { get; set; }
    /// <summary>
    /// Line attention summary: true if document has at least one active line attention marker.
    /// </summary>
    public bool HasLineAttentionNeeded { get; set; }
    /// <summary>
    /// Detailed line attention rows with responsible user names.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();
    /// <summary>
    /// Number of open user tasks linked to this document.
    /// </summary>
    public int OpenUserTasksCount { get; set; }
    /// <summary>
    /// Open user tasks linked to this document.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
}
