using System;
using System.Collections.Generic;

using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Workspace;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;

namespace OMS.Models.Schedule.Shipping;

/// <summary>
/// One schedule grid row: either a ship-order row or a routing row (pickup, pickup memo or
/// drop-off), chosen by DocumentType.
/// </summary>
public class ShipOrderScheduleListItemModel: IdModel, IBaseListItemModel, IRequiredChecklist
{
    public NameDto SourceOrder { get; set; }
    public BusinessObjectType SourceOrderType { get; set; }

    /// <summary>
    /// Note: Indicates whether the source order is a SaleOrder (true) or PurchaseOrder (false)
    /// </summary>
    public bool IsSaleOrderSourced => SourceOrderType == BusinessObjectType.SaleOrder;
    public bool VendorPickUpOrder { get; set; }

    public DateTime? SourceOrderDate { get; set; }
    public DateTime? RequestedShipDate { get; set; }
    
    public DateTime? ShipDate { get; set; }

    /// <summary>
    /// PO number of source order (Sale Order or PO)
    /// </summary>
    public string CustomerPO { get; set; }
    
    /// <summary>
    /// Note: This field is used to store additional reference information from the invoice, such as restriction notes or other relevant details.
    /// </summary>
    public string RefNumber { get; set; }
    
    // Document info from common SaleOrderItemDto fields
    public NameDto ShipOrder { get; set; }
    public NameDto Document { get; set; }
    /// <summary>
    /// Defaults to ShipOrder, so rows that never set DocumentType count as ship-order rows and get
    /// no movement label.
    /// </summary>
    public BusinessObjectType DocumentType { get; set; } = BusinessObjectType.ShipOrder;

    // Routing row info. Populated only by GetRoutingScheduleList* methods.
    public RoutePickupStage? RoutePickupStage { get; set; }
    public string RoutePickupTagName { get; set; }
    public ShippingRouteStatus? ShippingRouteStatus { get; set; }

    public bool IsShipOrderRow => DocumentType == BusinessObjectType.ShipOrder;
    public bool IsPickupRow => DocumentType == BusinessObjectType.RoutePickup
                                 || DocumentType == BusinessObjectType.RoutePickupMemo;
    public bool IsDropOffRow => DocumentType == BusinessObjectType.RoutePickupDropOff;
    /// <summary>
    /// Any DocumentType other than ShipOrder counts as routing, including types that are neither
    /// pickup nor drop-off.
    /// </summary>
    public bool IsRoutingRow => !IsShipOrderRow;

    /// <summary>
    /// Inbound = shipping forwarding center pickup (MM/RGA brought in or Pickup &amp; Return received).
    /// Outbound = shipping forwarding center drop off (Drop Off &amp; Return dropped).
    /// </summary>
    public RoutingDirection RoutingDirection =>
        ShippingScheduleRoutingDirections.DirectionOf(DocumentType);

    /// <summary>
    /// ShippingRouteId comes from ShippingRoute, so a row with no route passes null here.
    /// </summary>
    public bool IsRouteInTransit => RoutePickupInTransitRule.IsRouteInTransit(ShippingRouteId, ShippingRouteStatus, RoutePickupStage);

    // UI: Direction + "− " + 'Document Type'. Token form (no leading/trailing spaces): "Inbound - RGA".
    public string RoutingMovementLabel
    {
        // Ship-order rows return null. Example: direction Inbound, type RGA, tag "A", in transit
        // gives "Inbound - RGA (A) - In Transit".
        get
        {
            if (IsShipOrderRow)
                return null;

            var directionLabel = RoutingDirection.GetEnumName();
            var documentTypeLabel = DocumentType.GetEnumName();

            // A blank or whitespace tag is left out entirely, not shown as empty parentheses.
            var baseLabel = string.IsNullOrWhiteSpace(RoutePickupTagName)
                ? directionLabel + " - " + documentTypeLabel
                : $"{directionLabel} - {documentTypeLabel} ({RoutePickupTagName})";

            // UI: Inbound - RGA - In Transit
            return IsRouteInTransit
                ? $"{baseLabel} - {OMS.Shared.Common.Enums.ShipOrders.ShippingRouteStatus.InTransit.GetEnumDescription()}"
                : baseLabel;
        }
    }

    // Customer & Address
    public NameDto Customer { get; set; }
    public string CounterpartyName { get; set; }
    public string CustomerDisplayName { get; set; }
    public string ShipTo { get; set; }
    
    /// <summary>
    /// Total amount of the invoice or order
    /// </summary>
    public decimal? Total { get; set; }
    public string AmountToCollect { get; set; }

    // Status info
    public bool IsReadyToPick { get; set; } 
    public bool CanPick { get; set; }
    
    public DateTime? PreShippingDate { get; set; }
    public DateTime? ShippingScheduleDate { get; set; }

    public bool Confirm { get; set; }
    public NameDto ConfirmBy { get; set; }

    // ShippingZone info
    public NameDto ShippingZone { get; set; }
    /// <summary>
    /// Null when no zone is assigned.
    /// </summary>
    public string ShippingZoneName => ShippingZone?.Name;

    // Truck info
    public NameDto Truck { get; set; }
    public DriverListDto Driver { get; set; }
    /// <summary>
    /// StopName is a decimal, not text.
    /// </summary>
    public decimal? StopName { get; set; }
    
    // Status fields for smart coloring
    public ShipOrderStatus ShipOrderStatus { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
    public PickedStatus PickedStatus { get; set; }
    /// <summary>
    /// True when the user placed this specific row on HOLD via the row-level Hold
    /// action. Row-scoped, so it can be set without mutating the underlying
    /// ShipOrder. The order-level fallback is applied in the model (in ToDto).
    /// </summary>
    public HoldOnStatus HoldOnStatus { get; set; }

    public SaleOrderInventoryStatus InventoryStatus { get; set; }
    public ShipOrderPalletAssignStatus PalletAssignStatus { get; set; }

    public string PickupNumber { get; set; }
    public string ScacCode { get; set; }

    public OrderHoldOnReason HoldOnReason { get; set; }
    /// <summary>
    /// User-entered free-form HoldOn reason text, populated only while
    /// HoldOnReason == ManualHoldOn. Drives the tooltip on the schedule
    /// grid's HOLD cell. The lookup column selects ho.Reason from
    /// v_ShipOrderOrOrderHoldOn where ReasonId IS NULL.
    /// </summary>
    public string ManualHoldOnReasonText { get; set; }
    /// <summary>
    /// Free-form reason text from the shipping-route pickup line block flag, when it applies.
    /// </summary>
    public string RouteBlockReasonText { get; set; }

    // indicator props
    public DateTime? InventoryAvailable { get; set; }
    public IList<NameDto> LinkedDocuments { get; set; }
    public IList<NameDto> Pallets { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public bool IsPacked { get; set; }
    public bool Layaway { get; set; }
    public bool UnRead { get; set; }
    
    // Warehouse context for inventory availability calculations
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    
    public DateTime CreatedDate { get; set; }
    
    // Ship Tracking
    public SaleOrderLTLStatus SaleOrderLTLStatus { get; set; }
    public string SaleOrderLTLCarrierName { get; set; }
    public string CarrierName { get; set; }
    public string Note { get; set; }
    public string PaymentTerm { get; set; }
    public decimal TotalQty { get; set; }
    public decimal TotalShipQty { get; set; }
    public decimal TotalWeight { get; set; }
    public decimal TotalCartons { get; set; }
    public decimal TotalPallets { get; set; }
    public decimal TotalCBM { get; set; }
    public bool Printed { get; set; }
    public bool HasLabel { get; set; }
    public bool DisallowShipPartially { get; set; }
    public ShipOrderType ShipOrderType { get; set; }
    public bool HasNotPickedItems { get; set; }
    
    // Label printing permissions
    public bool CanCreateLabel { get; set; }
    
    // Shipping Routes
    public IList<ShipOrderFulfillmentModel> FulfillmentInfos { get; set; } = new List<ShipOrderFulfillmentModel>();
    public int ShippingRouteCount { get; set; }
    public NameDto ShippingRoute { get; set; }
    /// <summary>
    /// Derived from ShippingRoute, so setting ShippingRoute is the only way to set this id.
    /// </summary>
    public long? ShippingRouteId => ShippingRoute?.Id;
    
    public bool HoldOrder { get; set; }
    
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }
    
    // Fields from BaseDocumentListDto
    public string CreatedBy { get; set; }
    
    // Fields from ISaleOrderDocumentList and other shared interfaces
    public NameDto Invoice { get; set; }

    /// <summary>
    /// Number follows Document, not ShipOrder; for routing rows it is the routing document's name.
    /// </summary>
    public string Number => Document?.Name;
    public OrderChecklistDto OrderChecklist { get; set; }
    
    // Invoice financial data
    public decimal? InvoiceTotal { get; set; }
    public decimal? InvoiceOpenBalance { get; set; }

    /// <summary>
    /// Invoice orders that are related to the source order
    /// This list is only loaded/query when the source order is a SaleOrder.
    /// </summary>
    public IList<InvoiceOrderShortInfoDto> AllInvoices { get; set; }
    
    // Project Status Tag
    public WorkspaceStatusNameDto ProjectStatus { get; set; }

    // Suggested Pickers info (person whose user group has OrderCheckerGroup flag = true, typically Picker)
    public IList<UserListItemDto> SuggestedPickers { get; set; }
    
    // Suggested Checkers info (person whose user group has OrderCheckerGroup flag = true, typically Checker)
    public IList<UserListItemDto> SuggestedCheckers { get; set; }

    /// <summary>
    /// Pallets has no initializer, so this relies on IsNotEmpty handling a null list.
    /// </summary>
    public bool HasPallets() => Pallets.IsNotEmpty();
    
    #region Add on properties
    
    /// <summary>
    /// Note: Indicate whether this ship order is an add-on order or not.
    /// </summary>
    public bool AddOn { get; set; }
    
    /// <summary>
    /// Note: Used to display in grid to indicate the status of QC process.
    /// </summary>
    public QcSubStatus QcSubStatus { get; set; }

    #endregion
    
    #region Attention Needed
    
    /// <summary>
    /// Note: True when Ship Order Memo &quot;Pick Order attention&quot; is on (applies to every pick order on this ship order).
    /// </summary>
    public bool PickOrderAttentionNeeded { get; set; }

    /// <summary>
    /// Note: Memo text for tooltip when pick-order attention is on.
    /// </summary>
    public string PickOrderAttentionMemo { get; set; }

    public string PickOrderAttentionByUserName { get; set; }

    /// <summary>
    /// Note: Used to sort the rows by attention created date.
    /// </summary>
    public DateTime? PickOrderAttentionDate { get; set; }

    /// <summary>
    /// Note: True when at least one pick order line on this ship order has &quot;Attention Needed&quot;.
    /// </summary>
    public bool HasPickOrderItemAttentionNeeded { get; set; }

    /// <summary>
    /// Note: One section per pick order with attention lines; each line gets a bullet in the tooltip.
    /// </summary>
    public IList<PickOrderItemAttentionLineModel> PickOrderItemAttentionDetails { get; set; }
        = new List<PickOrderItemAttentionLineModel>();

    /// <summary>
    /// Note: Flattened text: each memo section then pick lines (e.g. Memo SO..., PO..., then each PO-...).
    /// </summary>
    public string PickOrderItemAttentionSummary { get; set; }
    
    /// <summary>
    /// The Tag fields are independent nullable values; no check ties a color to a TagId.
    /// </summary>
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }
    
    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public string AttentionNeededUserName { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }
    public bool HasLineAttentionNeeded { get; set; }
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; }
        = new List<DocumentItemAttentionLineModel>();
    
    /// <summary>
    /// Number of open user tasks, displayed as the value in the Tasks column
    /// so a non-zero count signals an active to-do against this ship order.
    /// </summary>
    public int OpenUserTasksCount { get; set; }
    
    /// <summary>
    /// Open DateTask rows where this order is the item task (ItemId/ItemType).
    /// Name/Title shows AssignedTo; tooltip shows "subject - assignedTo" per line.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; }
        = new List<NameDto>();
    
    /// <summary>
    /// True when the document has any attention-needed state
    /// (any reason or any line-level attention). Drives whether the AT cell
    /// wrapper decorates the cell with the blink class.
    /// </summary>
    public bool HasAnyReasonAttention =>
        AttentionNeededReasonId.HasValue || HasLineAttentionNeeded;

    /// <summary>True when Ship Order Memo &quot;Pick Order attention&quot; is on or any pick line has Attention Needed.</summary>
    public bool HasAnyPickOrderAttentionNeeded => PickOrderAttentionNeeded || HasPickOrderItemAttentionNeeded;

    /// <summary>True when any attention-needed flag is set (legacy single reason, lines, or pick-order memo/lines).</summary>
    public bool HasAnyAttention => HasAnyReasonAttention || HasAnyPickOrderAttentionNeeded;

    #endregion
    
    #region Restriction info

    /// <summary>
    /// Restriction info carried on the schedule row. Populated by the ship-order
    /// query for every row so the grid's "Restriction" badge filter can act on
    /// the pre-computed PrimaryRestrictionType flag. No per-click info endpoint
    /// is used; the tooltip is delivered through the same row model as the
    /// flag.
    /// </summary>
    public OrderRestrictionInfoDto RestrictionInfo { get; set; }

    /// <summary>
    /// False when RestrictionInfo is null or its Primary is None.
    /// </summary>
    public bool HasPrimaryRestriction => RestrictionInfo is
    {
        Primary: not OrderRestrictionType.None
    };

    /// <summary>
    /// A null RestrictionInfo maps to None, so every derived restriction member below treats it as
    /// no restriction.
    /// </summary>
    public OrderRestrictionType PrimaryRestrictionType =>
        RestrictionInfo?.Primary ?? OrderRestrictionType.None;

    /// <summary>
    /// An empty or null PrimaryLabel falls back to the enum name, for example "None" when no
    /// restriction is set.
    /// </summary>
    public string PrimaryRestrictionLabel =>
        RestrictionInfo is { PrimaryLabel.Length: > 0 }
            ? RestrictionInfo.PrimaryLabel
            : PrimaryRestrictionType.ToString();

    /// <summary>
    /// AccountLock and PastDueShippingLock both count as locks and share the "account-lock" badge
    /// key.
    /// </summary>
    public bool PrimaryRestrictionIsLock =>
        PrimaryRestrictionType is OrderRestrictionType.AccountLock or OrderRestrictionType.PastDueShippingLock;

    public bool IsOrderShippingLockedRow => PrimaryRestrictionType == OrderRestrictionType.PastDueShippingLock;

    /// <summary>
    /// OpenLockOverride is not a lock here, even though it overrides one.
    /// </summary>
    public bool PrimaryRestrictionIsOpenLock => PrimaryRestrictionType == OrderRestrictionType.OpenLockOverride;

    /// <summary>
    /// The returned keys are strings the grid matches on; renaming one changes which badge a row
    /// shows. Types with no case return an empty string.
    /// </summary>
    public string PrimaryRestrictionBadgeKey
    {
        get
        {
            switch (PrimaryRestrictionType)
            {
                case OrderRestrictionType.AccountLock:
                case OrderRestrictionType.PastDueShippingLock:
                    return "account-lock";
                case OrderRestrictionType.AccountDeposit:
                    return "deposit-due";
                case OrderRestrictionType.ShippingDue:
                    return "shipping-due";
                case OrderRestrictionType.PastDue:
                    return "past-due";
                case OrderRestrictionType.CreditHold:
                    return "credit-hold";
                case OrderRestrictionType.OpenLockOverride:
                    // A missing RestrictionInfo or missing approval flag both yield "overridden",
                    // never "approved-override".
                    if (!(RestrictionInfo?.IsOverrideAdminApproved ?? false))
                    {
                        return "overridden";
                    }

                    return "approved-override";
                case OrderRestrictionType.AccountPastDue:
                    return "past-due-warning";
                default:
                    return "";
            }
        }
    }

    /// <summary>Tooltip override for the AccountPastDue badge.</summary>
    public string RefreshedPastDueTooltip =>
        PrimaryRestrictionType == OrderRestrictionType.AccountPastDue
            ? RestrictionInfo?.RefreshedPastDueTooltip ?? string.Empty
            : string.Empty;

    /// <summary>
    /// The refreshed past-due text wins only for AccountPastDue and only when it is non-empty;
    /// otherwise the label is shown.
    /// </summary>
    public string PrimaryRestrictionTooltip =>
        PrimaryRestrictionType == OrderRestrictionType.AccountPastDue && !string.IsNullOrEmpty(RefreshedPastDueTooltip)
            ? RefreshedPastDueTooltip
            : PrimaryRestrictionLabel;

    #endregion Restriction info

    #region Bulk actions

    // What the shipping schedule's bulk actions read of a row.

    /// <summary>
    /// The customer PO the row's order ships against.
    /// </summary>
    public string PurchaseOrder { get; set; }

    /// <summary>
    /// The type of the row's source document, when the row came with it.
    /// </summary>
    public BusinessObjectType? ObjectType { get; set; }

    /// <summary>
    /// The landed cost the row's customer adds to its orders, when one is set.
    /// </summary>
    public NameDto LandedCost { get; set; }

    /// <summary>
    /// The shipping label type of the order's carrier label and whether its packing slip is left
    /// out when labels print.
    /// </summary>
    public string ShippingLabelType { get; set; }

    public bool IsDoNotPrintPackingSlip { get; set; }

    /// <summary>
    /// The pallets (handling units) the order is on; whether it should ship palletized and
    /// whether its first pallet was delivered.
    /// </summary>
    public IList<long> PalletIds { get; set; }

    public bool ShouldBePalletized { get; set; }

    public bool FirstPalletDelivered { get; set; }

    /// <summary>
    /// The shipping lock of the row's transfer: whether it is locked and its mode ("held" or
    /// "locked").
    /// </summary>
    public bool TransferLocked { get; set; }

    public string TransferLockMode { get; set; }

    /// <summary>
    /// The subject (title) the row's order is known by, and its short name.
    /// </summary>
    public string Subject { get; set; }

    public string ShortName { get; set; }

    /// <summary>
    /// True once the order was processed by hand (shipped without picking).
    /// </summary>
    public bool ManuallyProcessed { get; set; }

    /// <summary>
    /// The packing note of the order.
    /// </summary>
    public string PackingNote { get; set; }

    /// <summary>
    /// The transportation order the row ships with, when it has no source order.
    /// </summary>
    public NameDto TransportationOrder { get; set; }

    /// <summary>
    /// True when the row can be merged with others: a ship order not shipped, closed or voided
    /// yet.
    /// </summary>
    public bool IsPlannedToMerge() =>
        IsShipOrderRow && ShipOrder?.Id != null
        && ShipOrderStatus is not (ShipOrderStatus.Shipped or ShipOrderStatus.Completed or ShipOrderStatus.Void or ShipOrderStatus.Canceled);

    #endregion
}
