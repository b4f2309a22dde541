/*
 * Wraps one PurchaseOrderListItemModel as a bindable row of the purchase order list. Most
 * properties read straight through to Model. The editable ones (Id, tag fields, note, attention
 * fields, draft receipt info) write back into Model via SetProperty, which also raises change
 * notification. Selection, user task count and tooltip text live only in this object. The owning
 * PurchaseOrderListViewModel is reached through a weak reference and is told to re-check its
 * commands whenever selection changes.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.PurchaseOrder.List
{
    /// <summary>
    /// Implements ISelectableItemViewModel so generic selection code can toggle rows; the explicit
    /// Selected member below routes that through the same notifying setter.
    /// </summary>
    public class PurchaseOrderListItemViewModel : NotificationObject<PurchaseOrderListItemModel>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Parent is kept in a WeakReferenceEx wrapper and read through its Target, so this row
        /// does not hold the list view model as a strong field.
        /// </summary>
        private WeakReferenceEx<PurchaseOrderListViewModel> _parentViewModel;
        private bool _selected;
        private int _userTasksCount;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private string _relatedOrderTooltip;

        public string RelatedOrderTooltip { get => _relatedOrderTooltip; set { _relatedOrderTooltip = value; RaisePropertyChanged(() => RelatedOrderTooltip); } }

        /// <summary>
        /// After notifying bindings, asks the parent to raise CanExecuteChanged so commands that
        /// depend on the current selection are re-evaluated; with no parent the call is skipped.
        /// </summary>
        public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// The getter reads the field directly, but the setter goes through the public Selected so
        /// interface callers also trigger the parent's command refresh.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }
        public PurchaseOrderListViewModel ParentViewModel
        {
            // Null when no parent was ever assigned, as well as whenever the wrapper yields no
            // target.
            get => _parentViewModel?.Target;
            // Every assignment builds a new wrapper, including for null.
            set => _parentViewModel = new WeakReferenceEx<PurchaseOrderListViewModel>(value);
        }
        /// <summary>
        /// SetProperty writes the value into Model.Id and raises the Id change; the same pattern
        /// backs the other two-way properties below.
        /// </summary>
        public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
        public string PONumber => Model.PONumber;
        public DateTime? PODate => Model.PODate;
        public DateTime? ExpectedDate => Model.ExpectedDate;
        public DateTime? CancelDate => Model.CancelDate;
        public long NonServiceItemsCount => Model.NonServiceItemsCount;
        public decimal Amount => Model.Amount;
        public decimal PaidAmount => Model.PaidAmount;
        public decimal OpenBalance => Model.OpenBalance;
        public decimal OpenDepositBalance => Model.OpenDepositBalance;
        public string VendorPONumber => Model.VendorPONumber;
        public long VendorId => Model.VendorId;
        public string VendorName => Model.VendorName;
        public long? WarehouseId => Model.WarehouseId;
        public string WarehouseName => Model.WarehouseName;
        public string UserName => Model.UserName;
        public bool IsDropShip => Model.IsDropShip;
        public PurchaseOrderStatus Status => Model.Status;
        public PurchaseOrderBucket Bucket => Model.Bucket;
        public PurchaseOrderSubStatus SubStatus => Model.SubStatus;
        public OrderHoldOnReason HoldOnReason => Model.HoldOnReason;
        public string ShippingAddress => Model.ShippingAddress;
        public string ManualHoldOnReasonText => Model.ManualHoldOnReasonText;
        public IList<NameModel> LinkedDocuments => Model.LinkedDocuments;
        public IList<NameModel> Customers => Model.Customers;
        public int OpenUserTasksCount => Model.OpenUserTasksCount;
        public IList<NameModel> OpenUserTasks => Model.OpenUserTasks;
        public string CustomerDisplayNames => Model.CustomerDisplayNames;
        public List<BrandDto> Brands => Model.Brands;
        public List<NameDescriptionDto> Categories => Model.Categories;
        public bool IsDraftDropship => Model.IsDraftDropship;
        public DraftItemReceiptShortInfo DraftItemReceiptShortInfo { get => Model.DraftItemReceiptShortInfo; set => SetProperty(() => DraftItemReceiptShortInfo, () => Model.DraftItemReceiptShortInfo, Model, value); }
        public ItemReceiptStatus? ReceiptStatus => Model.ReceiptStatus;
        public bool Consignment => Model.Consignment;
        public bool HaveCurrency => Model.HaveCurrency;
        public DateTime? EmailedDate => Model.EmailedDate;
        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;
        public bool IsFailedEmail => Model.IsFailedEmail;
        public IList<NameSltDto> ContainerLoadOrders => Model.ContainerLoadOrders;
        /// <summary>
        /// Read-only views of private fields that no member shown here assigns.
        /// </summary>
        public EntitySyncStatus SyncStatus => _syncStatus;
        public DateTime? LastSyncDate => _lastSyncDate;
        public int UserTasksCount { get => _userTasksCount; set { _userTasksCount = value; RaisePropertyChanged(() => UserTasksCount); } }
        public string OrderNote { get => Model.OrderNote; set => SetProperty(() => OrderNote, () => Model.OrderNote, Model, value); }
        public decimal ReceiveQty => Model.ReceiveQty;
        public decimal ReceiveAmount => Model.ReceiveAmount;
        public decimal OrderedQty => Model.OrderedQty;
        /// <summary>
        /// A null from the model is turned into 0, so despite the nullable type this never yields
        /// null; for example Model.ItemOrderQty = null gives 0, and 5 stays 5.
        /// </summary>
        public decimal? ItemOrderQty => Model.ItemOrderQty ?? 0;
        public decimal? ItemNotAllocatedQty => Model.ItemNotAllocatedQty ?? 0;
        public CostChangeIndicator CostChangeIndicator => Model.CostChangeIndicator;
        public long? TagId { get => Model.TagId; set => SetProperty(() => TagId, () => Model.TagId, Model, value); }
        public string TagName { get => Model.TagName; set => SetProperty(() => TagName, () => Model.TagName, Model, value); }
        public string TagColor { get => Model.TagColor; set => SetProperty(() => TagColor, () => Model.TagColor, Model, value); }
        public string TagHighlightColor { get => Model.TagHighlightColor; set => SetProperty(() => TagHighlightColor, () => Model.TagHighlightColor, Model, value); }
        /// <summary>
        /// HasAttentionNeeded is computed from this value, so its notification is raised only when
        /// SetProperty reports that the value actually changed.
        /// </summary>
        public long? AttentionNeededReasonId { get => Model.AttentionNeededReasonId; set { if (SetProperty(() => AttentionNeededReasonId, () => Model.AttentionNeededReasonId, Model, value)) { RaisePropertyChanged(() => HasAttentionNeeded); } } }
        public string AttentionNeededReasonDescription { get => Model.AttentionNeededReasonDescription; set => SetProperty(() => AttentionNeededReasonDescription, () => Model.AttentionNeededReasonDescription, Model, value); }
        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;
        public string AttentionNeededUserName => Model.AttentionNeededUserName;
        public long? CreatedFromShippingRouteId => Model.CreatedFromShippingRouteId;
        public string CreatedFromShippingRouteNumber => Model.CreatedFromShippingRouteNumber;

        /// <summary>
        /// These attention route members return the created-from shipping route values, not RouteId
        /// and RouteNumber.
        /// </summary>
        public long? AttentionRouteId => Model.CreatedFromShippingRouteId;
        public string AttentionRouteNumber => Model.CreatedFromShippingRouteNumber;
        public long? RouteId => Model.RouteId;
        public string RouteNumber => Model.RouteNumber;
        /// <summary>
        /// True as soon as any reason id is set, whatever the description holds.
        /// </summary>
        public bool HasAttentionNeeded => Model.AttentionNeededReasonId.HasValue;
        /// <summary>
        /// HasAnyAttentionNeeded depends on this flag, so it is re-notified only when the flag
        /// really changes.
        /// </summary>
        public bool HasLineAttentionNeeded { get => Model.HasLineAttentionNeeded; set { if (SetProperty(() => HasLineAttentionNeeded, () => Model.HasLineAttentionNeeded, Model, value)) { RaisePropertyChanged(() => HasAnyAttentionNeeded); } } }
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get => Model.LineAttentionDetails; set => SetProperty(() => LineAttentionDetails, () => Model.LineAttentionDetails, Model, value); }
        /// <summary>
        /// Combines header and line attention: reason id null with the line flag true gives true,
        /// and a reason id of 7 with the line flag false also gives true.
        /// </summary>
        public bool HasAnyAttentionNeeded => Model.AttentionNeededReasonId.HasValue || HasLineAttentionNeeded;

        /// <summary>
        /// Text form of a row is its PO number, which may be null when the model has none.
        /// </summary>
        public override string ToString()
        {
            return PONumber;
        }
    }
}
