/*
 * A row in the purchase order list. It combines order header data (numbers, dates, amounts,
 * balances, vendor, warehouse, status, bucket and hold details) with tags, email state, receipt
 * and container load links, attention data and request ids. It derives from SimpleNotifyModel, and
 * only SyncStatus, LastSyncDate, Selected, UserTasksCount and OrderNote raise OnPropertyChanged.
 * Every other property is a plain auto-property whose later changes are not announced.
 * BusinessObjectType and IsDraftDropship are computed on read, and ToString returns PONumber.
 */
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderListItemModel : SimpleNotifyModel, IBaseListItemModel, IIdModel, ISyncEntityViewModel,
    ISelectableItemViewModel
{
    /// <summary>
    /// Backing fields for the five properties that raise change notifications.
    /// </summary>
    private int _userTasksCount;
    private bool _selected;
    private string _orderNote;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;
    
    public long? Id { get; set; }
    /// <summary>
    /// Fixed to PurchaseOrder for every row, with no setter.
    /// </summary>
    public BusinessObjectType BusinessObjectType => BusinessObjectType.PurchaseOrder;

    /// <summary>
    /// Notifies on every set, even when the value is unchanged, as do LastSyncDate and OrderNote;
    /// Selected and UserTasksCount instead return early on equal values.
    /// </summary>
    public EntitySyncStatus SyncStatus
    {
        get => _syncStatus;
        set
        {
            _syncStatus = value;
            OnPropertyChanged(nameof(SyncStatus));
        }
    }

    public DateTime? LastSyncDate
    {
        get => _lastSyncDate;
        set
        {
            _lastSyncDate = value;
            OnPropertyChanged(nameof(LastSyncDate));
        }
    }

    public bool Selected
    {
        get => _selected;
        set
        {
            if (_selected == value) return;

            _selected = value;
            OnPropertyChanged(nameof(Selected));
        }
    }

    public string PONumber { get; set; }
    public DateTime? PODate { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public DateTime? CancelDate { get; set; }
    public long NonServiceItemsCount { get; set; }
    /// <summary>
    /// Amount, PaidAmount, OpenBalance and OpenDepositBalance are non-nullable here and read 0 when
    /// unset, unlike the nullable paid amount and balance in the open list model.
    /// </summary>
    public decimal Amount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal OpenBalance { get; set; }
    public decimal OpenDepositBalance { get; set; }
    public string VendorPONumber { get; set; }
    public long VendorId { get; set; }
    public string VendorName { get; set; }        
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public string UserName { get; set; }
    public bool IsDropShip { get; set; }
    public PurchaseOrderStatus Status { get; set; }
    public PurchaseOrderBucket Bucket { get; set; }        
    public PurchaseOrderSubStatus SubStatus { get; set; }
    public OrderHoldOnReason HoldOnReason { get; set; }
    public string ShippingAddress { get; set; }
    public string ManualHoldOnReasonText { get; set; }
    public IList<NameModel> LinkedDocuments { get; set; }
    public IList<NameModel> Customers { get; set; }
    /// <summary>
    /// A plain count kept apart from UserTasksCount, which notifies on change; setting one does not
    /// update the other.
    /// </summary>
    public int OpenUserTasksCount { get; set; }
    public string CustomerDisplayNames { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    /// <summary>
    /// Starts as an empty list, so it is not null on a new row.
    /// </summary>
    public IList<NameModel> OpenUserTasks { get; set; } = new List<NameModel>();
    
    public int UserTasksCount
    {
        get => _userTasksCount;
        set
        {
            if (_userTasksCount == value) return;

            _userTasksCount = value;
            OnPropertyChanged(nameof(UserTasksCount));
        }
    }

    public string OrderNote
    {
        get => _orderNote;
        set
        {
            _orderNote = value;
            OnPropertyChanged(nameof(OrderNote));
        }
    }

    /// <summary>
    /// True only when Status is Draft and IsDropShip is set. Both are plain properties, so a change
    /// to either raises no notification for this value.
    /// </summary>
    public bool IsDraftDropship =>
        EnumEx.IsIn<PurchaseOrderStatus>(Status, PurchaseOrderStatus.Draft)
        && IsDropShip;

    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }
    public DraftItemReceiptShortInfo DraftItemReceiptShortInfo { get; set; }
    /// <summary>
    /// Nullable here, so a row can have no receipt status.
    /// </summary>
    public ItemReceiptStatus? ReceiptStatus { get; set; }
    public bool Consignment { get; set; }

    public bool HaveCurrency { get; set; }

    public DateTime? EmailedDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }

    public IList<NameSltDto> ContainerLoadOrders { get; set; }
    public decimal ReceiveQty { get; set; }
    public decimal ReceiveAmount { get; set; }
    public decimal OrderedQty { get; set; }

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } =
        new List<DocumentItemAttentionLineModel>();

    public bool HasValidationErrors { get; set; }
    public decimal? ItemOrderQty { get; set; }
    public decimal? ItemNotAllocatedQty { get; set; }
    public CostChangeIndicator CostChangeIndicator { get; set; }
    public long? TagId { get; set; }
    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }

    public long? RouteId { get; set; }
    public string RouteNumber { get; set; }
    public bool HasLineAttentionNeeded { get; set; }
    /// <summary>
    /// Ids of the purchase order requests the order was created from.
    /// </summary>
    public IList<long> RequestIds { get; set; }

    /// <summary>
    /// Returns PONumber, which may be null.
    /// </summary>
    public override string ToString()
    {
        return PONumber;
    }
}
