/*
 * Runs one sale order editing window: it wraps a SaleOrderViewModel, listens to its events and
 * creates the window's side panels only when they are first needed. Initialize hooks the handlers,
 * loads the enabled modules while the order initializes, sends the open command for an existing
 * order and registers hot keys. Each ModelLoaded from the order runs PostInit, which creates or
 * refreshes the linked-documents, door-measurement and cost panels according to the Id, the
 * enabled modules and the user's roles. ViewParams is written just before each child view model is
 * resolved, so that order of steps matters. CloseOrder asks about and performs the save on close,
 * and DestroyInternal destroys every panel and unhooks every handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Events;
using OMS.Core.Base.Security;
using OMS.Core.Settings;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.Measurements.Models.Navigation;
using OMS.Measurements.ViewModels.DoorMeasurementItems;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.ViewModels.ComparePricing;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Modules;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Event;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Orders;
using OMS.ViewModels.Orders.Models;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Cost;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Events;

namespace OMS.ViewModels.SaleOrder
{
    public partial class SaleOrderDocumentViewModel : EditViewModel, IHandleEscOrder
    {
        private readonly MessageDialog _messageDialog;
        private readonly SecurityManager _securityManager;
        private readonly HotKeysService _hotKeysService;
        private readonly SaleOrderSaveManager _saleOrderSaveManager;
        private readonly ModulesSettingsStorage _modulesSettingsStorage;

        /// <summary>
        /// Detail is the starting tab; Initialize also resets to it for an order that already has
        /// an Id.
        /// </summary>
        private OrderEditTabMenu _selectedTabMenu = OrderEditTabMenu.Detail;
        /// <summary>
        /// Only SaleOrderModelLoaded sets this, always to true; nothing in this class sets it back.
        /// </summary>
        private bool _saleOrderLoaded;
        /// <summary>
        /// Recomputed as "no Id" in Initialize and again on each ModelLoaded, because a new order
        /// gets its Id from the loaded model.
        /// </summary>
        private bool _isNew;
        private SaleOrderViewModel _saleOrder;
        private OrderLinkedDocumentsViewModel _orderLinkedDocuments;
        private DoorMeasurementItemsViewModel _doorMeasurementItems;
        private SaleOrderCostViewModel _saleOrderCost;
        private ComparePricingViewModel _comparePricing;
        private SplitSaleOrderComparisonViewModel _splitSaleOrderComparison;

        /// <summary>
        /// Raised at the end of SaleOrderModelLoaded, after PostInit has built or refreshed the
        /// side panels, so listeners see them ready.
        /// </summary>
        public readonly OMS.Shared.Common.Weak.FastSmartWeakEvent<EventHandler<EventArgs>> ModelLoaded
            = new OMS.Shared.Common.Weak.FastSmartWeakEvent<EventHandler<EventArgs>>();

        public SaleOrderDocumentViewModel(
            IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            OMS.ViewModels.Core.Navigation.NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            MessageDialog messageDialog,
            HotKeysService hotKeysService,
            SecurityManager securityManager,
            ModulesSettingsStorage modulesSettingsStorage,
            SaleOrderViewModel saleOrderViewModel,
            SaleOrderSaveManager saleOrderSaveManager,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _securityManager = securityManager;
            _hotKeysService = hotKeysService;
            _modulesSettingsStorage = modulesSettingsStorage;
            SaleOrder = saleOrderViewModel;
            _saleOrderSaveManager = saleOrderSaveManager;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
        }

        public OrderEditTabMenu SelectedTabMenu
        {
            get => _selectedTabMenu;
            set
            {
                _selectedTabMenu = value;
                RaisePropertyChanged(() => SelectedTabMenu);
            }
        }

        public bool SaleOrderLoaded
        {
            get => _saleOrderLoaded;
            private set => _saleOrderLoaded = value;
        }

        /// <summary>
        /// Needs a sale order and known user roles; then true on the Detail, Payments and
        /// Schedulers tabs, and on Requirements only for a user with the requirements-update role
        /// and an order not yet processed. For example, a processed order on the Requirements tab
        /// gives false whatever the roles.
        /// </summary>
        public bool ShowActionButtons =>
            SaleOrder != null && _securityManager.CurrentUser?.Roles != null
            && (
                SelectedTabMenu == OrderEditTabMenu.Detail
                || SelectedTabMenu == OrderEditTabMenu.PaymentsTab
                || SelectedTabMenu == OrderEditTabMenu.SchedulersTab
                || (SelectedTabMenu == OrderEditTabMenu.Requirements && _securityManager.CurrentUser.Roles.Contains(OMS.Shared.Common.Enums.UserRoles.SaleOrderRequirementsUpdate) && SaleOrder.SalesOrderStatus.IsNotProcessed())
            );

        public bool IsNew => _isNew;

        public SaleOrderViewModel SaleOrder
        {
            get => _saleOrder;
            private set => _saleOrder = value;
        }

        /// <summary>
        /// This setter and the DoorMeasurementItems and SaleOrderCost setters raise no change
        /// notice, so their callers raise it themselves after each assignment.
        /// </summary>
        public OrderLinkedDocumentsViewModel OrderLinkedDocuments
        {
            get => _orderLinkedDocuments;
            private set => _orderLinkedDocuments = value;
        }

        public DoorMeasurementItemsViewModel DoorMeasurementItems
        {
            get => _doorMeasurementItems;
            private set => _doorMeasurementItems = value;
        }

        public SaleOrderCostViewModel SaleOrderCost
        {
            get => _saleOrderCost;
            private set => _saleOrderCost = value;
        }

        public ComparePricingViewModel ComparePricing
        {
            get => _comparePricing;
            // Unlike the plain panel setters, this one notifies the view itself, so lazy creation
            // and teardown both show up.
            private set { _comparePricing = value; RaisePropertyChanged(() => ComparePricing); }
        }

        public SplitSaleOrderComparisonViewModel SplitSaleOrderComparison
        {
            get => _splitSaleOrderComparison;
            private set { _splitSaleOrderComparison = value; RaisePropertyChanged(() => SplitSaleOrderComparison); }
        }

        /// <summary>
        /// The task commands are read from the sale order and are null without one; Initialize
        /// raises change notices for the first two once the order has initialized.
        /// </summary>
        public DelegateCommand OpenTasksListCommand => SaleOrder?.OpenTasksListCommand;

        public DelegateCommand CompletedTasksListCommand => SaleOrder?.CompletedTasksListCommand;

        public DelegateCommand AddNewUserTaskCommand => SaleOrder?.AddNewUserTaskCommand;

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Falls back to false and zero counts when there is no sale order, as after
        /// DestroyInternal has cleared it.
        /// </summary>
        public bool IsAllowUpdate => SaleOrder?.IsAllowUpdate ?? false;

        public int CompletedUserTasksCount => SaleOrder?.CompletedUserTasksCount ?? 0;

        public int OpenUserTasksCount => SaleOrder?.OpenUserTasksCount ?? 0;

        protected IList<OMS.Shared.Common.Modules.ModuleType> EnabledModules { get; set; }

        /// <summary>
        /// Order of steps: copy the Id, hook the sale order's events, initialize it, then send the
        /// open command and register hot keys.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // An order created with an Id opens as an existing order; the field is written
            // directly and the notice raised by hand.
            if (SaleOrder.Id.HasValue)
            {
                Id = SaleOrder.Id;
                _selectedTabMenu = OrderEditTabMenu.Detail;
                RaisePropertyChanged(() => SelectedTabMenu);
            }

            _isNew = !Id.HasValue;

            // Handlers are attached before SaleOrder.Initialize is awaited, so a ModelLoaded
            // raised while it initializes still reaches SaleOrderModelLoaded.
            SaleOrder.ParentViewModel = this;
            SaleOrder.ModelLoaded.Add(SaleOrderModelLoaded);
            SaleOrder.CustomerChanged.Add(CustomerChanged_Event);
            SaleOrder.SelectedMenuChanged.Add(SaleOrder_SelectedMenuChanged);
            SaleOrder.TitleChanged.Add(SaleOrderTitleChanged);
            SaleOrder.WindowClosing.Add(SaleOrder_WindowClosing);
            SaleOrder.CreateQuoteRequest.Add(SaleOrder_CreateQuoteRequest);
            SaleOrder.RestoreQuoteRequest.Add(SaleOrder_RestoreQuoteRequest);
            SaleOrder.InitQuoteRequest.Add(SaleOrderOnInitQuoteRequest);
            SaleOrder.UpdateRequirementAfterSplitRequested += SaleOrderOnUpdateRequirementAfterSplitRequested;
            SaleOrder.RunMultiSplitSaleOrder.Add(RunMultiSplitSaleOrderEvent);

            // The module lookup starts before the order initializes so both run together;
            // EnabledModules is assigned only afterwards, and PostInitMeasurements returns early
            // while it is still null.
            var enabledModulesTask = _modulesSettingsStorage.GetEnabledModules();
            await SaleOrder.Initialize();
            EnabledModules = await enabledModulesTask;

            // The open command goes out only for an order with an Id; DestroyInternal sends the
            // matching close command under the same condition.
            if (Id.HasValue)
            {
                if (SaleOrder.SendOpenCommand != null)
                {
                    await SaleOrder.SendOpenCommand.ExecuteAsync(Id.Value);
                }
            }

            // Hot keys are registered with this view model as owner; DestroyInternal disposes the
            // hot key service.
            _hotKeysService.Register(this, SaleOrder.ShowItemMarkerWizardCommand, System.Windows.Input.Key.W, System.Windows.Input.ModifierKeys.Control);
            _hotKeysService.Register(this, SaleOrder.ShowPiecesPerUnitCommand, System.Windows.Input.Key.F10);
            _hotKeysService.Register(this, SaleOrder.OpenNotesDialogCommand, System.Windows.Input.Key.N, System.Windows.Input.ModifierKeys.Control);

            RaisePropertyChanged(nameof(OpenTasksListCommand));
            RaisePropertyChanged(nameof(CompletedTasksListCommand));
            OnInitialized();
        }

        /// <summary>
        /// Once the linked-documents panel exists, which happens only for a saved, non-new order,
        /// its own quick view panel shows the invoice; otherwise the window's panel does.
        /// </summary>
        public void ShowInvoiceQuickView(long invoiceId)
        {
            if (OrderLinkedDocuments != null)
            {
                OrderLinkedDocuments.InvoiceQuickViewDetailedPanel.Show(invoiceId);
            }
            else
            {
                InvoiceQuickViewDetailedPanel.Show(invoiceId);
            }
        }

        /// <param name="window">Окно, которое закрывается</param>
        /// <param name="handleEscape">Escape</param>
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            string message = Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
            // Unsaved new payments force the order to count as changed and switch to the message
            // that warns they would be lost.
            if (SaleOrder.PaymentPanel?.PaymentViewModel?.HasNewPayments ?? false)
            {
                message = Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosingPaymentsLoose;
                SaleOrder.IsChanged = true;
            }

            // An unchanged order closes at once without asking.
            if (!SaleOrder.IsChanged)
            {
                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
                return true;
            }

            // With handleEscape set, the sale order may handle Escape itself; when EscapeHandle
            // returns true the window stays open.
            if (handleEscape && SaleOrder.EscapeHandle())
            {
                return false;
            }

            var result = _messageDialog.Show(message, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNoCancel);

            // Cancel keeps the window, No closes it without saving, and Yes falls through to the
            // save below.
            switch (result)
            {
                case System.Windows.MessageBoxResult.Cancel:
                    return false;

                case System.Windows.MessageBoxResult.No:
                    NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
                    return true;
            }

            // Saving needs a customer; without one the user is warned and the window stays open.
            if (SaleOrder?.SelectedCustomer == null)
            {
                _messageDialog.Show(Resources.Dictionary.CustomerFieldIsRequired, OMS.Shared.Common.Enums.MessageType.Warning);
                return false;
            }

            // Orders not yet processed are saved as a quote; processed orders go through the
            // validating save. Each branch closes the window only when its save returns true.
            if ((SaleOrder?.Model.Status.IsNotProcessed() ?? true) && SaleOrder != null)
            {
                if (await SaleOrder.QuickSaveQuoteAsync())
                {
                    // Every close from this method passes IsCancel = true, including the ones
                    // after a successful save.
                    NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (SaleOrder != null)
                {
                    if (await SaleOrder.SaveProcessedAfterValidation())
                    {
                        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Performs no checks and always reports success.
        /// </summary>
        public Task<bool> ValidationSuccessful(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// A new order without a number falls back to the display name of its SaleOrderType; an
        /// order with a number uses the number.
        /// </summary>
        public override void ForceChangeTitle()
        {
            string title = SaleOrder.Number
                           ?? AttributeHelper.GetDisplayName<SaleOrderType>(SaleOrder.SaleOrderType);

            SaleOrder.ChangeTitle(title);
        }

        /// <summary>
        /// Does nothing after DestroyInternal has cleared the sale order; otherwise the refresh is
        /// delegated to it, and externalRefresh is not used.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (SaleOrder == null)
                return Task.CompletedTask;

            return SaleOrder.RefreshData();
        }

        /// <summary>
        /// Runs on every ModelLoaded, so each step creates its panel the first time and refreshes
        /// or updates it on later calls.
        /// </summary>
        protected void PostInit()
        {
            // A window whose order has no Id gets no panels.
            if (!Id.HasValue)
                return;

            PostInitMeasurements();

            // A saved, non-new order gets the linked-documents panel; its input model goes into
            // ViewParams before the panel is resolved, and IsDraft marks an order not yet
            // processed.
            if (SaleOrder != null && !SaleOrder.IsNewSaleOrder)
            {
                ViewParams["InputModel"] = new OrderLinkedDocumentsInputModel
                {
                    OrderId = Id.Value,
                    OrderType = OMS.Shared.Common.Enums.BusinessObjectType.SaleOrder,
                    IsDraft = SaleOrder.SalesOrderStatus.IsNotProcessed()
                };

                if (OrderLinkedDocuments == null)
                {
                    OrderLinkedDocuments = DependencyLocatorBase.Initialize<OrderLinkedDocumentsViewModel>();
                    RaisePropertyChanged(nameof(OrderLinkedDocuments));
                }
                else
                {
                    OrderLinkedDocuments.Refresh();
                }
            }
            else
            {
                // Otherwise only the window's own invoice quick view panel is initialized, without
                // waiting for it.
                InvoiceQuickViewDetailedPanel.Initialize().Forget();
            }

            TryInitSaleOrderCostViewModel();
        }

        /// <summary>
        /// Builds the door-measurement panel only when the Measurements module is enabled; it also
        /// runs when the customer changes, to push the new customer id.
        /// </summary>
        protected void PostInitMeasurements()
        {
            if (EnabledModules == null || !EnabledModules.Contains(OMS.Shared.Common.Modules.ModuleType.Measurements))
            {
                return;
            }

            // An existing panel is updated in place rather than rebuilt.
            if (DoorMeasurementItems != null)
            {
                List<DoorMeasurementItemModel> splitRequirements = null;

                // For a split order the panel receives the split requirements plus every
                // requirement still on the order items; otherwise it receives null.
                if (SaleOrder.SplittedSaleOrder && SaleOrder.SplittedRequirements != null)
                {
                    splitRequirements = SaleOrder.SplittedRequirements.ToList();
                    splitRequirements.AddRange(SaleOrder.OrderItems.Where(x => x.Model?.Requirements?.Count > 0).SelectMany(x => x.Model.Requirements));
                }

                // Editing is allowed only when the order permits updates and is not split; for
                // example, a split order gives false even when IsAllowUpdate is true.
                DoorMeasurementItems.UpdateNavigationModelParams(SaleOrder.SelectedCustomer?.Id, SaleOrder.IsAllowUpdate && !SaleOrder.SplittedSaleOrder, splitRequirements);
                return;
            }

            // A new panel needs SaleOrder.Model.Id to have a value, since .Value is read here.
            var navigationModel = new DoorMeasurementItemsNavigationModel(
                SaleOrder.Model.Id.Value,
                SaleOrder.SelectedCustomer?.Id,
                SaleOrder.IsAllowUpdate && !SaleOrder.SplittedSaleOrder,
                SaleOrder.SalesOrderStatus.IsNotProcessed());

            // The navigation model is stored under "Id" just before the panel is resolved, and the
            // panel's two events are then hooked; DestroyInternal unhooks both.
            ViewParams["Id"] = navigationModel;
            DoorMeasurementItems = DependencyLocatorBase.Initialize<DoorMeasurementItemsViewModel>();
            DoorMeasurementItems.RequirementsSplitRequested += OnDoorMeasurementItemsRequirementsSplitRequested;
            DoorMeasurementItems.ResolvedRequirementConfiguration += DoorMeasurementItems_ResolvedRequirementConfiguration;
            RaisePropertyChanged(nameof(DoorMeasurementItems));
        }

        /// <summary>
        /// Tears down the children first, then the sale order, then the lazy quote and split
        /// panels, and disposes the hot key service last.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (DoorMeasurementItems != null)
            {
                DoorMeasurementItems.Destroy();
                DoorMeasurementItems.RequirementsSplitRequested -= OnDoorMeasurementItemsRequirementsSplitRequested;
                DoorMeasurementItems.ResolvedRequirementConfiguration -= DoorMeasurementItems_ResolvedRequirementConfiguration;
                DoorMeasurementItems = null;
            }

            if (OrderLinkedDocuments != null)
            {
                OrderLinkedDocuments.Destroy();
                OrderLinkedDocuments = null;
            }

            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }

            if (SaleOrderCost != null)
            {
                SaleOrderCost.Destroy();
                SaleOrderCost = null;
            }

            // The close command goes out before the sale order is destroyed and only for an order
            // with an Id, matching the open command in Initialize.
            if (SaleOrder != null)
            {
                if (Id.HasValue)
                {
                    SaleOrder.SendCloseCommand?.Execute(Id.Value);
                }

                SaleOrder.Destroy();
                SaleOrder.TitleChanged.Remove(SaleOrderTitleChanged);
                SaleOrder.WindowClosing.Remove(SaleOrder_WindowClosing);
                SaleOrder.SelectedMenuChanged.Remove(SaleOrder_SelectedMenuChanged);
                SaleOrder.CreateQuoteRequest.Remove(SaleOrder_CreateQuoteRequest);
                SaleOrder.RestoreQuoteRequest.Remove(SaleOrder_RestoreQuoteRequest);
                SaleOrder.ModelLoaded.Remove(SaleOrderModelLoaded);
                SaleOrder.CustomerChanged.Remove(CustomerChanged_Event);
                SaleOrder.InitQuoteRequest.Remove(SaleOrderOnInitQuoteRequest);
                SaleOrder.UpdateRequirementAfterSplitRequested -= SaleOrderOnUpdateRequirementAfterSplitRequested;
                SaleOrder.RunMultiSplitSaleOrder.Remove(RunMultiSplitSaleOrderEvent);
                // With the order cleared, the forwarding properties return null, false and zero,
                // and RefreshDataInternal does nothing.
                SaleOrder = null;
            }

            if (ComparePricing != null)
            {
                // Handlers are removed before Destroy, in the order the lazy initializer added
                // them.
                ComparePricing.Saved.Remove(ComparePricing_Saved);
                ComparePricing.SaveAndSent.Remove(ComparePricingOnSaveAndSent);
                ComparePricing.ApproveQuoteRequest.Remove(ComparePricing_ApproveQuoteRequest);
                ComparePricing.Destroy();
                ComparePricing = null;
            }

            if (SplitSaleOrderComparison != null)
            {
                SplitSaleOrderComparison.Saved.Remove(SplitSaleOrderComparison_Saved);
                SplitSaleOrderComparison.Destroy();
                SplitSaleOrderComparison = null;
            }

            _hotKeysService.Dispose();
        }

        /// <summary>
        /// Passes handleEscape = false, so the sale order's own Escape handling is skipped; the
        /// window is destroyed and closing is reported only when CloseOrder returns true.
        /// </summary>
        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            var readyToClose = await CloseOrder(window, false);

            if (!readyToClose)
                return false;

            DestroyInternal();
            OnWindowClosing();
            return true;
        }

        /// <summary>
        /// Needs the multi-payment-terms role and a sale order, then starts loading payment term
        /// orders without waiting for them.
        /// </summary>
        private void TryInitSaleOrderPaymentTermsViewModel()
        {
            if (!_securityManager.CurrentUser.Roles.Contains(OMS.Shared.Common.Enums.UserRoles.SaleOrderMultiPaymentTermsManagement))
            {
                return;
            }

            if (SaleOrder == null)
            {
                return;
            }

            SaleOrder.InitPaymentTermOrders().Forget();
        }

        /// <summary>
        /// Users without the cost-edit role get no cost panel.
        /// </summary>
        private void TryInitSaleOrderCostViewModel()
        {
            if (!_securityManager.CurrentUser.Roles.Contains(OMS.Shared.Common.Enums.UserRoles.SaleOrderCostEdit))
            {
                return;
            }

            // On first use the Id goes into ViewParams before the panel is resolved; the panel's
            // initialization is not awaited.
            if (SaleOrderCost == null)
            {
                ViewParams["Id"] = Id;
                SaleOrderCost = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderCostViewModel>();
                SaleOrderCost.ParentViewModel = this;
                SaleOrderCost.Initialize().Forget();
                RaisePropertyChanged(nameof(SaleOrderCost));
            }
            else
            {
                // Later calls refresh the existing panel, but only while a sale order is present.
                if (SaleOrder != null)
                {
                    SaleOrderCost.RefreshData().Forget();
                    RaisePropertyChanged(nameof(SaleOrderCost));
                }
            }
        }

        private void SaleOrderTitleChanged(object sender, ChangeTitleEventArgs e)
        {
            ChangeTitle(e.NewTitle);
        }

        /// <summary>
        /// The sale order asks for the window to close, and this view model's owner window is
        /// closed.
        /// </summary>
        private void SaleOrder_WindowClosing(object sender, EventArgs e)
        {
            NavigationManager.CloseOwnerByViewModel(this, null);
        }

        /// <summary>
        /// Going through the property raises the SelectedTabMenu notice.
        /// </summary>
        private void SaleOrder_SelectedMenuChanged(object sender, OrderEditTabMenuEventArgs e)
        {
            SelectedTabMenu = e.OrderEditTabMenu;
        }

        /// <summary>
        /// Creates the compare pricing panel on the first quote request; the early return keeps its
        /// three handlers from being added twice.
        /// </summary>
        private void EnsureComparePricingInitialized()
        {
            if (ComparePricing != null)
            {
                return;
            }

            ComparePricing = DependencyLocatorBase
                .Initialize<ComparePricingViewModel>();

            ComparePricing.Saved.Add(ComparePricing_Saved);
            ComparePricing.SaveAndSent.Add(ComparePricingOnSaveAndSent);
            ComparePricing.ApproveQuoteRequest.Add(ComparePricing_ApproveQuoteRequest);
            // The panel holds the order through a weak reference.
            ComparePricing.ParentOrder = new WeakReference<ICustomerHoldOrder>(SaleOrder);
        }

        /// <summary>
        /// Created on the first multi-split request; the early return keeps Saved hooked only once.
        /// </summary>
        private void EnsureSplitSaleOrderComparisonInitialized()
        {
            if (SplitSaleOrderComparison != null)
            {
                return;
            }

            SplitSaleOrderComparison =
                DependencyLocatorBase.Resolve<SplitSaleOrderComparisonViewModel>();

            SplitSaleOrderComparison.Saved.Add(SplitSaleOrderComparison_Saved);
        }

        /// <summary>
        /// Each of the three quote requests from the sale order makes sure the compare pricing
        /// panel exists, then passes the event data to it.
        /// </summary>
        private void SaleOrder_RestoreQuoteRequest(object sender, GenericEventArgs<CheckPriceCostModel> e)
        {
            EnsureComparePricingInitialized();

            ComparePricing.OnRestoreQuoteRequest(e.EventData).Forget();
        }

        private void SaleOrder_CreateQuoteRequest(object sender, GenericEventArgs<CreateQuoteRequestModel> e)
        {
            EnsureComparePricingInitialized();

            ComparePricing.OnCreateQuoteRequest(e.EventData);
        }

        private void SaleOrderOnInitQuoteRequest(object sender, GenericEventArgs<long?> e)
        {
            EnsureComparePricingInitialized();

            ComparePricing.OnInitQuoteRequest(e.EventData);
        }

        /// <summary>
        /// For a new order the Id is taken from the loaded model when it has one; for example, Id
        /// null and Model.Id 42 gives Id 42 and IsNew false, while a null Model.Id leaves IsNew
        /// true.
        /// </summary>
        private void SaleOrderModelLoaded(object sender, System.EventArgs e)
        {
            SaleOrderLoaded = true;

            if (!Id.HasValue)
            {
                Id = SaleOrder.Model.Id;
            }

            _isNew = !Id.HasValue;
            // The action buttons depend on SaleOrder and its status, which the load has just set.
            RaisePropertyChanged(() => ShowActionButtons);
            PostInit();
            ModelLoaded.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Measurements are rebuilt so the panel uses the new customer's id.
        /// </summary>
        private void CustomerChanged_Event(object sender, EventArgs e)
        {
            PostInitMeasurements();
        }

        private void RunMultiSplitSaleOrderEvent(object sender, SplitSoInitEventArgs e)
        {
            EnsureSplitSaleOrderComparisonInitialized();

            SplitSaleOrderComparison.Show(e.Data);
        }

        /// <summary>
        /// A split requested in the measurement panel is carried out by the sale order, which later
        /// reports back through UpdateRequirementAfterSplitRequested.
        /// </summary>
        private void OnDoorMeasurementItemsRequirementsSplitRequested(object sender, RequirementsSplitRequestedModel e)
        {
            SaleOrder.SplitSaleOrderByRequirements(e.RequirementsForSplit, e.AllRequirements);
        }

        /// <summary>
        /// Removes from the measurement panel the requirements the sale order reports after a
        /// split; does nothing when there is no measurement panel.
        /// </summary>
        private void SaleOrderOnUpdateRequirementAfterSplitRequested(object sender, IList<DoorMeasurementItemModel> e)
        {
            DoorMeasurementItems?.RemoveRequirements(e);
        }

        /// <summary>
        /// A resolved requirement configuration is saved through the sale order without waiting.
        /// </summary>
        private void DoorMeasurementItems_ResolvedRequirementConfiguration(object sender, ResolvedRequirementConfigurationSaveModel e)
        {
            SaleOrder?.ResolvedRequirementConfiguration(e).Forget();
        }

        /// <summary>
        /// The compare pricing panel's save-and-send, save and approve actions are carried out on
        /// the sale order, and are skipped once it is gone.
        /// </summary>
        private void ComparePricingOnSaveAndSent(object sender, GenericEventArgs<CheckPriceCostModel> e)
        {
            SaleOrder?.SendQuoteRequest(e.EventData).Forget();
        }

        private void ComparePricing_Saved(object sender, GenericEventArgs<CheckPriceCostModel> e)
        {
            SaleOrder?.SaveQuoteRequest(e.EventData).Forget();
        }

        private void ComparePricing_ApproveQuoteRequest(object sender, GenericEventArgs<bool> e)
        {
            SaleOrder?.ApproveQuoteRequest(e.EventData);
        }

        private void SplitSaleOrderComparison_Saved(object sender, EventArgs e)
        {
            // The split panel has saved: a saved draft is kept on the order for its next comparison (apart from the
            // split order's draft), a completed split clears it, and the order is reloaded so it shows what the split left on it.
            if (SaleOrder != null && ViewParams.HasValue<string>("SplitOrderDraftJson"))
            {
                // The draft is removed from ViewParams after it is copied, so a later Saved with
                // no new draft keeps the one already stored.
                SaleOrder.SplitComparisonDraftJson = ViewParams.Get<string>("SplitOrderDraftJson");
                ViewParams.RemoveParams("SplitOrderDraftJson");
            }

            // This check runs after the draft copy, so when a draft and a result arrive together,
            // the result wins and the draft ends up null.
            if (SaleOrder != null && ViewParams.ContainsKey("SplitOrderResult"))
            {
                SaleOrder.SplitComparisonDraftJson = null;
                ViewParams.RemoveParams("SplitOrderResult");
            }

            SaleOrder?.RefreshData().Forget();
        }
    }
}
