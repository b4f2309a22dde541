using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers.UserTask;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.PickOrder.Filters;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ShipOrderScheduleListItemViewModel :
        EditViewModel<ShipOrderScheduleListItemModel>, IBaseListGroupItemModel, ISelectableChildViewModel<ShipOrderScheduleListViewModel>
    {
        /// <summary>
        /// Loads the task count shown in the context menu and opens the task list for this row's
        /// ship order.
        /// </summary>
        private readonly UserTaskProvider _userTaskProvider;
        private readonly ShipOrderService _shipOrderService;
        private readonly PickOrderService _pickOrderService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private bool _selected;
        private int _userTasksCount;
        private IList<string> _viewingUserNames;

        private string _holdOnReasonStr;
        /// <summary>
        /// Held weakly so a row kept alive by a binding or command does not keep the whole schedule
        /// list alive. The getter yields null once the parent has been collected, so callers that
        /// dereference ParentViewModel directly assume the list still exists.
        /// </summary>
        private WeakReferenceEx<ShipOrderScheduleListViewModel> _parentViewModel;
        private bool _isAvailableOrder;

        private string _qcSubStatusDisplayText;

        public ShipOrderScheduleListItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            UserTaskProvider userTaskProvider,
            ShipOrderService shipOrderService,
            PickOrderService pickOrderService,
            NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _userTaskProvider = userTaskProvider;
            _shipOrderService = shipOrderService;
            _pickOrderService = pickOrderService;
            _navigationExplorer = navigationExplorer;
        }

        public SimpleAsyncDelegateCommand MarkAsUnReadCommand
        {
            get { return GetAsyncCommand(() => MarkAsUnReadCommand, MarkAsUnRead); }
        }

        public SimpleAsyncDelegateCommand MarkAsPrintedCommand
        {
            get { return GetAsyncCommand(() => MarkAsPrintedCommand, MarkAsPrinted); }
        }

        public SimpleAsyncDelegateCommand MarkAsNotPrintedCommand
        {
            get { return GetAsyncCommand(() => MarkAsNotPrintedCommand, MarkAsNotPrinted); }
        }

        public SimpleAsyncDelegateCommand ToggleHoldOrderCommand
        {
            get { return GetAsyncCommand(() => ToggleHoldOrderCommand, ToggleHoldOrder); }
        }

        public SimpleAsyncDelegateCommand OpenPickOrdersCommand
        {
            get { return GetAsyncCommand(() => OpenPickOrdersCommand, OpenPickOrders); }
        }

        public AsyncDelegateCommand<bool> ContextMenuOpeningCommand
        {
            get { return GetAsyncCommand(() => ContextMenuOpeningCommand, ContextMenuOpening); }
        }

        public ICommand OpenUserTasksCommand
        {
            get
            {
                return GetCommand(() => OpenUserTasksCommand,
                    () =>
                    {
                        _userTaskProvider.OpenUserTasks(Id.Value,
                            ShipOrder?.Name, UserTaskEntityType.ShippingOrders);
                    });
            }
        }

        public ShipOrderScheduleListViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set
            {
                // Setting the parent is the point where the QC sub-status text gets computed, so
                // the text stays empty until a parent is assigned, even when the model already has
                // a QC sub-status.
                _parentViewModel = new WeakReferenceEx<ShipOrderScheduleListViewModel>(value);
                InitQcSubStatusDisplayText();
            }
        }

        /// <summary>
        /// Builds the label for the QC sub-status. None gives an empty string. If no form builder
        /// settings are resolved, the enum description is used. Otherwise the configured filter
        /// display name is used, falling back to the enum description when that name is missing.
        /// </summary>
        private void InitQcSubStatusDisplayText()
        {
            var qc = Model?.QcSubStatus ?? QcSubStatus.None;
            if (qc == QcSubStatus.None)
            {
                QcSubStatusDisplayText = string.Empty;
                return;
            }

            // Each null-conditional step lets a missing manager, view model or schedule section
            // fall through to the enum description instead of throwing.
            var fb = DependencyLocatorBase.Resolve<IFormBuilderSettingsManager>()?.FormBuilderSettingsViewModel?.ShippingSchedule;
            if (fb == null)
            {
                QcSubStatusDisplayText = qc.GetEnumDescription();
                return;
            }

            QcSubStatusDisplayText = qc switch
            {
                QcSubStatus.AwaitingVerification => fb.AwaitingVerificationFilterName?.DisplayName ?? qc.GetEnumDescription(),
                QcSubStatus.InChecking => fb.InCheckingFilterName?.DisplayName ?? qc.GetEnumDescription(),
                QcSubStatus.Verified => fb.VerifiedFilterName?.DisplayName ?? qc.GetEnumDescription(),
                _ => qc.GetEnumDescription()
            };
        }

        /// <summary>
        /// Sets the flag and raises the change without telling the parent. SetSelection below does
        /// the same thing.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            this.RaisePropertyChanged(nameof(Selected));
        }

        public IList<string> ViewingUserNames
        {
            get { return _viewingUserNames; }
            set
            {
                _viewingUserNames = value;
                this.RaisePropertyChanged(nameof(ViewingUserNames));
            }
        }

        public int UserTasksCount
        {
            get { return _userTasksCount; }
            set
            {
                _userTasksCount = value;
                RaisePropertyChanged(() => UserTasksCount);
            }
        }

        /// <summary>
        /// These read Model directly with no null guard, unlike the tag, routing and attention
        /// members further down, so they throw if Model is null.
        /// </summary>
        public int OpenUserTasksCount
        {
            get { return Model.OpenUserTasksCount; }
        }

        public IList<NameDto> OpenUserTasks
        {
            get { return Model.OpenUserTasks; }
        }

        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.ChildSelectionChanged(); }
        }

        public bool IsAvailableOrder
        {
            get { return _isAvailableOrder; }
        }

        #region binding properties

        public bool VendorPickUpOrder => Model.VendorPickUpOrder;
        public DateTime? SourceOrderDate => Model.SourceOrderDate;

        public DateTime? ShipDate => Model.ShipDate;

        public DateTime? RequestedShipDate => Model.RequestedShipDate;

        public NameDto SourceOrder => Model.SourceOrder;

        public string CustomerPO => Model.CustomerPO;

        public NameDto Invoice => Model.Invoice;

        public decimal? InvoiceTotal => Model.InvoiceTotal;

        public decimal? InvoiceOpenBalance => Model.InvoiceOpenBalance;

        public string RefNumber => Model.RefNumber;

        public string CreatedBy => Model.CreatedBy;

        public NameDto ShipOrder => Model.ShipOrder;

        public NameDto Customer => Model.Customer;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public string CustomerDisplayName => Model.CustomerDisplayName;
        public string ShipTo => Model.ShipTo;
        public decimal? Total => Model.Total;
        public DateTime? PreShippingDate => Model.PreShippingDate;

        public DateTime? ShippingScheduleDate => Model.ShippingScheduleDate;
        public DateTime? ShippingScheduleGroupingDate { get; set; }

        public bool Confirm => Model.Confirm;

        public NameDto ConfirmBy => Model.ConfirmBy;
        public string Zone => Model.ShippingZone?.Name;

        /// <summary>
        /// The id of the order's shipping zone; null when it has none.
        /// </summary>
        public long? ShipOrderZoneId => Model.ShippingZone?.Id;
        public IList<UserListItemDto> SuggestedPickers => Model.SuggestedPickers;
        public IList<UserListItemDto> SuggestedCheckers => Model.SuggestedCheckers;
        public string Truck => Model.Truck?.Name;
        public string Driver => Model.Driver?.Name;
        public decimal? StopName => Model.StopName;
        public bool Layaway => Model.Layaway;
        public ShipOrderStatus ShipOrderStatus => Model.ShipOrderStatus;
        public PickedStatus PickedStatus => Model.PickedStatus;
        public QcSubStatus QcSubStatus => Model.QcSubStatus;

        /// <summary>
        /// Follows the model, not QcSubStatusDisplayText, so it can be true while the text is still
        /// empty before a parent is set.
        /// </summary>
        public bool HasQcSubStatus => Model.QcSubStatus != QcSubStatus.None;

        public string QcSubStatusDisplayText
        {
            get => _qcSubStatusDisplayText;
            private set
            {
                _qcSubStatusDisplayText = value;
                RaisePropertyChanged(() => QcSubStatusDisplayText);
            }
        }

        public HoldOnStatus HoldOnStatus => Model.HoldOnStatus;
        public OrderHoldOnReason HoldOnReason => Model.HoldOnReason;
        public IList<ShipOrderFulfillmentModel> FulfillmentInfos => Model.FulfillmentInfos;

        public string HoldOnReasonStr
        {
            get
            {
                return _holdOnReasonStr;
            }
            set { SetProperty(() => HoldOnReasonStr, ref _holdOnReasonStr, value); }
        }

        /// <summary>
        /// On hold counts as a credit hold only when at least one of the three credit-hold flags is
        /// set. For example, ON_HOLD with only a non-credit reason gives false, and ON_HOLD with
        /// CREDIT_HOLD_ACCOUNT_CHECK together with another reason gives true.
        /// </summary>
        public bool IsCreditHold => HoldOnStatus == HoldOnStatus.OnHold
                                    && (HoldOnReason & (OrderHoldOnReason.CREDIT_HOLD_ACCOUNT_CHECK
                                        | OrderHoldOnReason.CREDIT_HOLD_CREDIT_CARD_TRANSACTION
                                        | OrderHoldOnReason.CREDIT_HOLD_CONVEY_PAY_CREDIT_CHECK)) != OrderHoldOnReason.None;

        public OrderRestrictionInfoDto RestrictionInfo { get => Model.RestrictionInfo; set { Model.RestrictionInfo = value; RaisePropertyChanged(() => RestrictionInfo); } }

        /// <summary>
        /// A missing restriction info is treated as None, so every approval flag below is false and
        /// the tooltip is null.
        /// </summary>
        public SaleOrderProcessingApprovalState ShippingApprovalState =>
            Model.RestrictionInfo?.ShippingApprovalState ?? SaleOrderProcessingApprovalState.None;
        public bool HasShippingApproval => ShippingApprovalState != SaleOrderProcessingApprovalState.None;
        public bool IsShippingApprovalWaiting => ShippingApprovalState == SaleOrderProcessingApprovalState.Waiting;
        public bool IsShippingApprovalApproved => ShippingApprovalState == SaleOrderProcessingApprovalState.Approved;
        public bool IsShippingApprovalRejected => ShippingApprovalState == SaleOrderProcessingApprovalState.Rejected;
        public string ShippingApprovalTooltip => ShippingApprovalState switch
        {
            SaleOrderProcessingApprovalState.Waiting => Dictionary.m_shippingApprovalWaitingTooltip,
            SaleOrderProcessingApprovalState.Approved => Dictionary.m_shippingApprovalApprovedTooltip,
            SaleOrderProcessingApprovalState.Rejected => Dictionary.m_shippingApprovalRejectedTooltip,
            _ => null
        };

        /// <summary>
        /// These properties are all computed from Model and raise nothing themselves, so the view
        /// only sees new values when this method is called after the restriction data changes. Any
        /// new property derived from the restriction data needs a line added here.
        /// </summary>
        private void RaiseRestrictionDependentProperties()
        {
            RaisePropertyChanged(() => ShippingApprovalState);
            RaisePropertyChanged(() => HasShippingApproval);
            RaisePropertyChanged(() => IsShippingApprovalWaiting);
            RaisePropertyChanged(() => IsShippingApprovalApproved);
            RaisePropertyChanged(() => IsShippingApprovalRejected);
            RaisePropertyChanged(() => ShippingApprovalTooltip);
            RaisePropertyChanged(() => HasPrimaryRestriction);
            RaisePropertyChanged(() => PrimaryRestrictionLabel);
            RaisePropertyChanged(() => PrimaryRestrictionIsLock);
            RaisePropertyChanged(() => IsOrderShippingLockedRow);
            RaisePropertyChanged(() => CanLockShipping);
            RaisePropertyChanged(() => PrimaryRestrictionIsOpenLock);
            RaisePropertyChanged(() => PrimaryRestrictionBadgeKey);
            RaisePropertyChanged(() => RefreshedPastDueTooltip);
            RaisePropertyChanged(() => PrimaryRestrictionTooltip);
        }

        public bool HasPrimaryRestriction => Model.HasPrimaryRestriction;
        public string PrimaryRestrictionLabel => Model.PrimaryRestrictionLabel;
        public bool PrimaryRestrictionIsLock => Model.PrimaryRestrictionIsLock;
        public bool IsOrderShippingLockedRow => Model.IsOrderShippingLockedRow;
        /// <summary>
        /// Locking is offered only for rows sourced from a sale order that are not already
        /// shipping-locked.
        /// </summary>
        public bool CanLockShipping => Model.IsSaleOrderSourced && !Model.IsOrderShippingLockedRow;
        public bool PrimaryRestrictionIsOpenLock => Model.PrimaryRestrictionIsOpenLock;
        public string PrimaryRestrictionBadgeKey => Model.PrimaryRestrictionBadgeKey;
        public string RefreshedPastDueTooltip => Model.RefreshedPastDueTooltip;
        public string PrimaryRestrictionTooltip => Model.PrimaryRestrictionTooltip;
        public long? RestrictionSaleOrderId => Model.SourceOrder?.Id;
        public ShipOrderScheduleListItemModel RestrictionRow => Model;

        public SaleOrderInventoryStatus InventoryStatus => Model.InventoryStatus;
        public ShipOrderPalletAssignStatus PalletAssignStatus => Model.PalletAssignStatus;
        public string PickupNumber => Model.PickupNumber;
        public string ScacCode => Model.ScacCode;

        public string ManualHoldOnReasonText => Model.ManualHoldOnReasonText;

        public bool PickOrderAttentionNeeded => Model.PickOrderAttentionNeeded;
        public string PickOrderAttentionMemo => Model.PickOrderAttentionMemo;
        public string PickOrderAttentionByUserName => Model.PickOrderAttentionByUserName;
        public DateTime? PickOrderAttentionDate => Model.PickOrderAttentionDate;
        public bool HasPickOrderItemAttentionNeeded => Model?.HasPickOrderItemAttentionNeeded ?? false;
        public bool HasAnyPickOrderAttentionNeeded => PickOrderAttentionNeeded || HasPickOrderItemAttentionNeeded;
        public string PickOrderItemAttentionSummary => Model?.PickOrderItemAttentionSummary;
        public IList<OMS.Models.Shared.PickOrder.PickOrderItemAttentionLineModel> PickOrderItemAttentionDetails => Model?.PickOrderItemAttentionDetails;

        public long? TagId => Model?.TagId;
        public string TagName => Model?.TagName;
        public string TagColor => Model?.TagColor;
        public string TagHighlightColor => Model?.TagHighlightColor;

        public long? AttentionNeededReasonId => Model?.AttentionNeededReasonId;

        /// <summary>
        /// A row with no model is treated as a ship order row, while every other row type defaults
        /// to false.
        /// </summary>
        public bool IsShipOrderRow => Model?.IsShipOrderRow ?? true;
        public bool IsPickupRow => Model?.IsPickupRow ?? false;
        public bool IsDropOffRow => Model?.IsDropOffRow ?? false;
        public bool IsRoutingRow => Model?.IsRoutingRow ?? false;
        public OMS.Shared.Common.Enums.RoutingDirection RoutingDirection => Model?.RoutingDirection ?? OMS.Shared.Common.Enums.RoutingDirection.None;
        public string RoutePickupTagName => Model?.RoutePickupTagName;
        public OMS.Shared.Common.Enums.ShipOrders.ShippingRouteStatus? ShippingRouteStatus => Model?.ShippingRouteStatus;
        public bool IsRouteInTransit => Model?.IsRouteInTransit ?? false;

        public string RoutingMovementLabel => Model?.RoutingMovementLabel;
        public string CounterpartyName => Model?.CounterpartyName;
        public bool HasCustomer => Customer?.Id != null;
        public bool HasNoCustomer => !HasCustomer;
        public string AttentionNeededReasonDescription => Model?.AttentionNeededReasonDescription;
        public string AttentionNeededUserName => Model?.AttentionNeededUserName;
        public DateTime? AttentionNeededCreatedDate => Model?.AttentionNeededCreatedDate;

        public bool HasLineAttentionNeeded => Model?.HasLineAttentionNeeded ?? false;

        public long? CreatedFromShippingRouteId => Model?.CreatedFromShippingRouteId;
        public string CreatedFromShippingRouteNumber => Model?.CreatedFromShippingRouteNumber;

        public bool HasAnyReasonAttention => AttentionNeededReasonId.HasValue || HasLineAttentionNeeded;
        public bool HasHeaderAttentionNeeded => AttentionNeededReasonId.HasValue;
        public IList<OMS.Models.Shared.DocumentTag.DocumentItemAttentionLineModel> LineAttentionDetails => Model?.LineAttentionDetails;

        public DateTime? InventoryAvailable => Model.InventoryAvailable;
        public IList<NameDto> LinkedDocuments => Model.LinkedDocuments;
        public List<BrandDto> Brands => Model.Brands;
        public List<NameDescriptionDto> Categories => Model.Categories;
        public DateTime CreatedDate => Model.CreatedDate;
        public bool IsReadyToPick => Model.IsReadyToPick;
        public bool CanPick => Model.CanPick;

        public bool FirstItemInGroup { get; set; }
        public bool LastItemInGroup { get; set; }
        public string WarehouseName => Model.WarehouseName;

        public SaleOrderLTLStatus SaleOrderLTLStatus => Model.SaleOrderLTLStatus;

        public string AmountToCollect => Model.AmountToCollect;

        public string SaleOrderLTLCarrierName => Model.SaleOrderLTLCarrierName;

        public string CarrierName => Model.CarrierName;

        public bool CanCreateLabel => Model.CanCreateLabel;

        public string ProjectStatus => Model.ProjectStatus?.Name;
        public string ProjectStatusColor => Model.ProjectStatus?.Color;
        /// <summary>
        /// Writes straight into Model, so the new value is what the row shows until the data is
        /// reloaded.
        /// </summary>
        public bool UnRead
        {
            get => Model.UnRead;
            set
            {
                Model.UnRead = value;
                RaisePropertyChanged(() => UnRead);
            }
        }
        public bool Printed
        {
            get => Model.Printed;
            set
            {
                Model.Printed = value;
                RaisePropertyChanged(() => Printed);
            }
        }
        public bool HoldOrder => Model.HoldOrder;
        public bool HasLabel => Model.HasLabel;
        public bool DisallowShipPartially => Model.DisallowShipPartially;
        public ShipOrderType ShipOrderType => Model.ShipOrderType;
        public bool HasRoute => Model.ShippingRoute != null;
        public string ShippingRouteNumber => Model.ShippingRoute?.Name;
        public int ShippingRouteCount => Model.ShippingRouteCount;
        public NameDto ShippingRoute => Model.ShippingRoute;

        public DateTime? LastEmailDate => Model.LastEmailDate;
        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;
        public bool IsFailedEmail => Model.IsFailedEmail;

        #endregion

        public void SetSelection(bool value)
        {
            _selected = value;
            this.RaisePropertyChanged(nameof(Selected));
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        /// <summary>
        /// Opening the context menu makes this row the list's selected model first, so menu
        /// commands act on it. The task count is fetched fresh each time, and only for ship order
        /// rows that have an Id. It always returns true.
        /// </summary>
        private async Task<bool> ContextMenuOpening(bool param)
        {
            if (ParentViewModel != null)
            {
                ParentViewModel.SelectedModel = this;
            }

            if (IsShipOrderRow && Id.HasValue)
            {
                var count = await _userTaskProvider.LoadUserTasksCount(Id.Value, UserTaskEntityType.ShippingOrders);
                UserTasksCount = count;
            }

            return true;
        }

        /// <summary>
        /// With one pick order, it opens that pick order's quick view. With several, and if the
        /// list routes to the active one, it opens the newest one that is not completed, where the
        /// highest Id counts as newest. In any other case it opens the pick order list filtered by
        /// this ship order number. With none, it does nothing.
        /// </summary>
        private async Task OpenPickOrders()
        {
            if (Model.Id == null)
            {
                return;
            }

            var pickOrders = await _pickOrderService.LoadPickOrderByShipOrders(new List<long> { Model.Id.Value });

            if (pickOrders.Count == 1)
            {
                ParentViewModel.ShowPickOrderQuickView(pickOrders.FirstOrDefault()?.Id);
            }
            else if (pickOrders.Count > 1)
            {
                if (ParentViewModel.RouteToActivePickOrderFromShippingSchedule)
                {
                    var activePickOrder = pickOrders
                        .Where(x => x.Status != PickOrderStatus.Closed)
                        .OrderByDescending(x => x.Id)
                        .FirstOrDefault();

                    if (activePickOrder != null)
                    {
                        ParentViewModel.ShowPickOrderQuickView(activePickOrder.Id);
                        return;
                    }
                }

                // The filter is handed over through the shared ViewParams under this key, and it
                // has to be set before the list is shown.
                ViewParams["InputFilterParams"] = new PickOrderFilter
                {
                    ShipOrderNumber = Model.ShipOrder.Name
                };
                _navigationExplorer.ShowPickOrderList();
            }
        }

        /// <summary>
        /// If the list gives no applicable ids, only this row is marked and updated locally, and
        /// the selection is left untouched. Otherwise the whole applicable set is sent to the
        /// service. The same pattern is used for the printed commands.
        /// </summary>
        private async Task MarkAsUnRead()
        {
            var applicableShipOrderIds = ParentViewModel.GetApplicableShipOrderIds();
            if (!applicableShipOrderIds.Any())
            {
                // If the list returns no ids and this ship order has no Id, the code falls through
                // and calls the service with the empty list before the parent marks and clears the
                // selection.
                if (ShipOrder.Id.HasValue)
                {
                    await _shipOrderService.MarkAsUnRead(new List<long> { ShipOrder.Id.Value });
                    UnRead = true;
                    return;
                }
            }

            await _shipOrderService.MarkAsUnRead(applicableShipOrderIds);

            // This row sets UnRead to true on the single-row path, but on the multi-row path the
            // parent is told to mark the selection as read. The two paths leave the flag in
            // opposite states.
            ParentViewModel.MarkSelectedAsRead();
            ParentViewModel.ClearSelection();
        }

        private async Task MarkAsPrinted()
        {
            var applicableShipOrderIds = ParentViewModel.GetApplicableShipOrderIds();
            if (!applicableShipOrderIds.Any())
            {
                if (ShipOrder.Id.HasValue)
                {
                    await _shipOrderService.MarkAsPrinted(new List<long> { ShipOrder.Id.Value });
                    Printed = true;
                    return;
                }
            }

            await _shipOrderService.MarkAsPrinted(applicableShipOrderIds);

            ParentViewModel.MarkSelectedAsPrinted();
            ParentViewModel.ClearSelection();
        }

        private async Task MarkAsNotPrinted()
        {
            var applicableShipOrderIds = ParentViewModel.GetApplicableShipOrderIds();
            if (!applicableShipOrderIds.Any())
            {
                if (ShipOrder.Id.HasValue)
                {
                    await _shipOrderService.MarkAsNotPrinted(new List<long> { ShipOrder.Id.Value });
                    Printed = false;
                    return;
                }
            }

            await _shipOrderService.MarkAsNotPrinted(applicableShipOrderIds);

            ParentViewModel.MarkSelectedAsNotPrinted();
            ParentViewModel.ClearSelection();
        }

        /// <summary>
        /// Puts the list into its waiting state for the whole round trip. The finally block ensures
        /// the waiting state is switched off even if the toggle or the refresh throws. Afterwards
        /// the whole list is reloaded rather than patching this row, because the hold state is
        /// computed on the server.
        /// </summary>
        private async Task ToggleHoldOrder()
        {
            ParentViewModel?.Wait(true);
            try
            {
                // ShipOrder.Id.Value is read without a check, so this throws when the ship order
                // has no Id. The finally block still switches the waiting state off in that case.
                await _shipOrderService.ToggleHoldOrder(new List<long> { ShipOrder.Id.Value });

                if (ParentViewModel != null)
                {
                    await ParentViewModel.RefreshData();
                }
            }
            finally
            {
                ParentViewModel?.Wait(false);
            }
        }
    }
}
