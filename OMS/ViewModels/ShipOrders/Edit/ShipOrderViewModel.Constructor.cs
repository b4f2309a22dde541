/*
 * Sets up the ship-order edit view model: it stores its injected services, managers and panel view
 * models, links child view models back to itself, and exposes its commands. The constructor sends
 * four dependencies to the base edit view model and keeps the rest in fields or properties that
 * the other parts of this partial class use. It also does some wiring of its own: it sets this
 * instance as the packing view model's parent, subscribes to the scan-items panel's Saved event,
 * and gives the truck-type and shipping-instructions providers the view parameters and the dialog
 * each should open. Each command property calls GetAsyncCommand or GetCommand with an expression
 * naming the property itself, the method to run and, for some, a can-execute predicate; the
 * shipping-state commands share CanShip.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.Report;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.User;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Enums;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.Packing.ShipOrder;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.ShipOrders.Edit.Managers;
using OMS.ViewModels.User.DetailedPanels;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel :
        EditWithCustomDataViewModel<ShipOrderModel>,
        IOrderViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<ShipOrderModel>
    {
        /// <summary>
        /// Selected tab of the edit screen; a new instance starts on the Order tab until the user
        /// or other code switches it.
        /// </summary>
        private ShipOrderEditTabMenu _selectedTabMenu = ShipOrderEditTabMenu.Order;

        /// <summary>
        /// Only validationManager, viewParams, navigationManager and messenger go to the base
        /// constructor; every other argument is kept here. The two ColumnSelectorViewModel
        /// parameters share a type, so only their position tells them apart: the first becomes
        /// ColumnSelector and the second ExpensesColumnSelector, and swapping them at the call site
        /// would swap the two column pickers without any compile error.
        /// </summary>
        public ShipOrderViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            ShipOrderService shipOrderService,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            ShipOrderPrintService shipOrderPrintService,
            BillOfLadingPrintService billOfLadingPrintService,
            UserOrderActivityService userOrderActivityService,
            MessageDialog messageDialog,
            IErrorsResultProvider errorsResultProvider,
            CustomerService customerService,
            NavigationManager navigationManager,
            AddShippingInstructionsProvider addShippingInstructionsProvider,
            AddTruckTypeProvider addTruckTypeProvider,
            TruckTypeService truckTypeService,
            CompanySettingsProvider companySettingsProvider,
            BrandService brandService,
            CategoryService categoryService,
            AttachFilesListViewModel attachFilesListViewModel,
            OMS.Helpers.CartonLabelPrint.ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
            ShipOrderPackingViewModel packingViewModel,
            FreightPackingService freightPackingService,
            ShippingScheduleService shippingScheduleService,
            ShipOrderInitManager shipOrderInitManager,
            ShipOrderPrintManager shipOrderPrintManager,
            CarrierService carrierService,
            TransferOrderService transferRequestService,
            ItemReceiptService itemReceiptService,
            ScanItemsDetailedPanelViewModel scanItemsDetailedPanelViewModel,
            TransferOrderItemService transferOrderItemService,
            ShipOrderItemService shipOrderItemService,
            LandedCostInfoDetailedPanelViewModel landedCostInfoDetailedPanelViewModel,
            AddressMapper addressMapper,
            IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
            ScanLogService scanLogService,
            ShippingTypeService shippingTypeService,
            ColumnSelectorViewModel columnSelector,
            ColumnSelectorViewModel expensesColumnSelector,
            UserTaskService userTaskService,
            InvoiceService invoiceService,
            InvoicePrintService invoicePrintService,
            DynamicDictionaryService dynamicDictionaryService,
            ECommerceTrackingInfoDetailedPanelViewModel trackingInfoPanel,
            ITransactionNavigationHelper transactionNavigationHelper,
            SecurityManager securityManager,
            ZoneService zoneService,
            PalletService palletService,
            CreateLtlLabelManager createLtlLabelManager,
            LabelPrintProvider labelPrintProvider,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            DriverService driverService,
            CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            SaleOrderService saleOrderService,
            OrderChecklistService orderChecklistService,
            OMS.ViewModels.Dictionary.OrderChecklist.Managers.OrderChecklistManager orderChecklistManager,
            AddressManager addressManager,
            UserService userService,
            SaleOrderEditAbilityManager saleOrderEditAbilityManager,
            HoldOrderManager holdOrderManager,
            ShipBeforePrintManager shipBeforePrintManager,
            CommandExecutionManager commandExecutionManager,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            LocationTagsController locationTagsController,
            OMS.Core.Helpers.WebPortalNavigationHelper webPortalNavigationHelper,
            AccountLockService accountLockService,
            ISendNotificationManager sendNotificationManager,
            OMS.Utils.Settings.PrinterSettingManager printerSettingManager,
            OMS.ViewModels.Customer.AccountLock.ApiProxyRegistry apiProxyRegistryMain,
            OMS.ViewModels.CashRegister.CashDrawerManager cashDrawerManager
            ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Plain field assignments follow; none of them calls into the dependency, so their
            // order does not matter except where noted below.
            _cashDrawerManager = cashDrawerManager;
            _apiProxyRegistryMain = apiProxyRegistryMain;
            _printerSettingManager = printerSettingManager;
            _accountLockService = accountLockService;
            _shipOrderService = shipOrderService;
            _shipOrderPrintService = shipOrderPrintService;
            _billOfLadingPrintService = billOfLadingPrintService;
            _invoiceService = invoiceService;
            _invoicePrintService = invoicePrintService;
            _userOrderActivityService = userOrderActivityService;
            _customerService = customerService;
            _truckTypeService = truckTypeService;
            _messageDialog = messageDialog;
            _errorsResultProvider = errorsResultProvider;

            // navigationExplorer is kept for later use and also supplies the edit-dialog functions
            // handed to the two providers further down.
            _navigationExplorer = navigationExplorer;

            _shipOrderInitManager = shipOrderInitManager;
            _shipOrderPrintManager = shipOrderPrintManager;

            _carrierService = carrierService;

            _transferRequestService = transferRequestService;

            _itemReceiptService = itemReceiptService;

            _updateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;

            _scanLogService = scanLogService;
            _shippingTypeService = shippingTypeService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _securityManager = securityManager;
            _palletService = palletService;
            _userService = userService;
            _holdOrderManager = holdOrderManager;
            _shipBeforePrintManager = shipBeforePrintManager;
            _saleOrderEditAbilityManager = saleOrderEditAbilityManager;
            _commandExecutionManager = commandExecutionManager;

            _companySettingsProvider = companySettingsProvider;

            _brandService = brandService;
            _categoryService = categoryService;
            _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
            _freightPackingService = freightPackingService;

            // PackingViewModel must be assigned before its ParentViewModel is set, because the
            // back-reference below reads the property, not the parameter.
            PackingViewModel = packingViewModel;
            _shippingScheduleService = shippingScheduleService;

            // Gives the packing view model a reference back to this ship-order view model, so the
            // two refer to each other for as long as both are alive.
            PackingViewModel.ParentViewModel = this;

            // The truck-type provider receives the same viewParams as this view model and the
            // explorer's truck-type edit dialog; AddNewTruckTypeCommand later relies on this setup
            // when it calls Add.
            _truckTypeProvider = addTruckTypeProvider;
            _truckTypeProvider.ViewParams = viewParams;
            _truckTypeProvider.ShowEditDialogFunc = navigationExplorer.ShowTruckTypeEditDialog;

            // Same setup as the truck-type provider, but it opens the shipping-instructions edit
            // dialog instead.
            _addShippingInstructionsProvider = addShippingInstructionsProvider;
            _addShippingInstructionsProvider.ViewParams = viewParams;
            _addShippingInstructionsProvider.ShowEditDialogFunc = navigationExplorer.ShowShippingInstructionsEditDialog;


            // The scan-items panel is exposed as a property, and the handler added below reacts
            // when that panel saves.
            ScanItemsDetailedPanelViewModel = scanItemsDetailedPanelViewModel;
            _shipOrderItemService = shipOrderItemService;
            AttachFilesList = attachFilesListViewModel;
            // Each time the scan-items panel raises Saved,
            // ScanItemsDetailedPanelViewModelOnAddedItems runs on this view model. The
            // subscription is made once per instance, here in the constructor.
            ScanItemsDetailedPanelViewModel.Saved.Add(ScanItemsDetailedPanelViewModelOnAddedItems);

            LandedCostInfoDetailedPanelViewModel = landedCostInfoDetailedPanelViewModel;
            _addressMapper = addressMapper;
            _transferOrderItemService = transferOrderItemService;

            // ColumnSelector and ExpensesColumnSelector are separate instances, so column choices
            // made in one grid do not affect the other.
            ColumnSelector = columnSelector;
            ExpensesColumnSelector = expensesColumnSelector;
            _userTaskService = userTaskService;
            _dynamicDictionaryService = dynamicDictionaryService;
            TrackingInfoPanel = trackingInfoPanel;

            _createLtlLabelManager = createLtlLabelManager;
            _zoneService = zoneService;
            _labelPrintProvider = labelPrintProvider;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            // The customer and item quick-view panels are exposed as properties rather than
            // private fields, so the view can show them.
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            _driverService = driverService;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
            _saleOrderService = saleOrderService;
            _orderChecklistService = orderChecklistService;
            _orderChecklistManager = orderChecklistManager;
            _addressManager = addressManager;
            // SerialNumbers wraps SerialNumbersSource, a member of this class, in an
            // AsyncSerialNumbers created here rather than injected.
            SerialNumbers = new AsyncSerialNumbers(SerialNumbersSource);
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            _locationTagsController = locationTagsController;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _sendNotificationManager = sendNotificationManager;
        }

        /// <summary>
        /// These four panels are built inline instead of injected. Because they are get-only
        /// properties with initializers, each instance keeps the same panel objects for its whole
        /// life, so the view can bind to them once.
        /// </summary>
        public LocationTagsPanelViewModel LocationTags { get; } = new LocationTagsPanelViewModel();
        public AccountLockBannerViewModel AccountLockBanner { get; } = new AccountLockBannerViewModel();
        /// <summary>
        /// OrderLockBanner is a second AccountLockBannerViewModel, separate from AccountLockBanner,
        /// so the account and the order can each show their own lock banner state.
        /// </summary>
        public AccountLockBannerViewModel OrderLockBanner { get; } = new AccountLockBannerViewModel();
        public HoldDetailCardViewModel PastDueDetailsCard { get; } = new HoldDetailCardViewModel();

        /// <summary>
        /// InTransit, SaveAndUnSchedule, SaveAndSchedule, Ship and ShipAndReceiveTransfer all use
        /// CanShip as their can-execute predicate, so any change to CanShip affects all five at
        /// once.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> InTransitCommand => GetAsyncCommand(() => InTransitCommand, InTransit, CanShip);

        public AsyncDelegateCommand<BaseChildControl> SaveAndUnScheduleCommand => GetAsyncCommand(() => SaveAndUnScheduleCommand, SaveAndUnSchedule, CanShip);

        public AsyncDelegateCommand<BaseChildControl> SaveAndScheduleCommand => GetAsyncCommand(() => SaveAndScheduleCommand, SaveAndSchedule, CanShip);

        /// <summary>
        /// BackToScheduled and BackToUnScheduled are created without a can-execute predicate,
        /// unlike the forward-moving commands above.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> BackToScheduledCommand => GetAsyncCommand(() => BackToScheduledCommand, BackToScheduled);

        public AsyncDelegateCommand<BaseChildControl> BackToUnScheduledCommand => GetAsyncCommand(() => BackToUnScheduledCommand, BackToUnScheduled);

        public AsyncDelegateCommand<BaseChildControl> ShipCommand => GetAsyncCommand(() => ShipCommand, Ship, CanShip);

        /// <summary>
        /// Runs ShipAndReceiveTransfer with the same CanShip gate as a plain ship.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> ShipAndReceiveTransferCommand => GetAsyncCommand(() => ShipAndReceiveTransferCommand, ShipAndReceiveTransfer, CanShip);

        /// <summary>
        /// UpdateLtlInfo takes no command parameter, so it is built as a SimpleAsyncDelegateCommand
        /// rather than one typed on BaseChildControl.
        /// </summary>
        public SimpleAsyncDelegateCommand UpdateLtlInfoCommand => GetAsyncCommand(() => UpdateLtlInfoCommand, UpdateLtlInfo);

        /// <summary>
        /// Scan history is gated by CanSave(null), so it can run exactly when a save with no
        /// control argument could.
        /// </summary>
        public DelegateCommand ScanItemsHistoryCommand => GetCommand(() => ScanItemsHistoryCommand, ScanItemsHistory, () => CanSave(null));

        /// <summary>
        /// Opening the scan-items panel has its own gate, CanOpenScanItems, separate from the
        /// CanSave check used by the history command.
        /// </summary>
        public DelegateCommand OpenScanItemsCommand => GetCommand(() => OpenScanItemsCommand, OpenScanItems, CanOpenScanItems);

        public DelegateCommand ShowCustomerQuickViewCommand => GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        /// <summary>
        /// The typed lambda passes the command parameter, a BaseChildControl, on to
        /// PrintSoPoAddressLabel.
        /// </summary>
        public DelegateCommand PrintSoPoAddressLabelCommand => GetCommand(() => PrintSoPoAddressLabelCommand, (BaseChildControl control) => PrintSoPoAddressLabel(control));

        /// <summary>
        /// The command parameter is the ShipOrderItemViewModel row whose landed-cost details the
        /// panel should show.
        /// </summary>
        public DelegateCommand ShowLandedCostInfoDetailedPanelCommand => GetCommand(() => ShowLandedCostInfoDetailedPanelCommand, (ShipOrderItemViewModel item) => ShowLandedCostInfoDetailedPanel(item));

        /// <summary>
        /// Both LTL label commands call PrintLtlLabels; this one passes false and is gated by
        /// CanPrintLtlLabels.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintLtlLabelsCommand => GetAsyncCommand(() => PrintLtlLabelsCommand, (BaseChildControl param) => PrintLtlLabels(param, false), CanPrintLtlLabels);

        /// <summary>
        /// Passes true to PrintLtlLabels and, unlike the command above, is created without the
        /// CanPrintLtlLabels gate.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintLabelWithoutPackingSlipCommand => GetAsyncCommand(() => PrintLabelWithoutPackingSlipCommand, (BaseChildControl param) => PrintLtlLabels(param, true));

        /// <summary>
        /// The Search commands take the SearchFilterModel sent by a lookup control and run the
        /// matching search method asynchronously.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchShippingTypesCommand => GetAsyncCommand(() => SearchShippingTypesCommand, SearchShippingTypes);

        /// <summary>
        /// Opening customer transactions is gated by CanOpenCustomerTransactions.
        /// </summary>
        public DelegateCommand OpenCustomerTransactionsCommand => GetCommand(() => OpenCustomerTransactionsCommand, OpenCustomerTransactions, CanOpenCustomerTransactions);

        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchChecklistsCommand => GetAsyncCommand(() => SearchChecklistsCommand, SearchChecklists);

        public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand => GetAsyncCommand(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand => GetAsyncCommand(() => SearchDriversByNameCommand, SearchDriversByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchLtlPaymentTermsByNameCommand => GetAsyncCommand(() => SearchLtlPaymentTermsByNameCommand, SearchLtlPaymentTermsByName);

        /// <summary>
        /// Searches the customer's shipping addresses rather than the whole dictionary, using the
        /// same SearchFilterModel parameter as the other lookups.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerShippingAddressCommand => GetAsyncCommand(() => SearchCustomerShippingAddressCommand, SearchCustomerShippingAddress);

        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand, SearchZones);

        /// <summary>
        /// The command parameter is the text the user typed for the new zone; it is passed straight
        /// to AddZone.
        /// </summary>
        public DelegateCommand AddNewZoneCommand => GetCommand(() => AddNewZoneCommand, (string m) => AddZone(m));

        public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand => GetAsyncCommand(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName);

        /// <summary>
        /// LinkProject is created without a can-execute predicate.
        /// </summary>
        public DelegateCommand LinkProjectCommand => GetCommand(() => LinkProjectCommand, LinkProject);

        /// <summary>
        /// Creates a truck type from the typed name through the provider set up in the constructor.
        /// When the provider calls back with the new model, it is inserted at index 0 of TruckTypes
        /// so it appears first, and only then selected, so the selected value is already in the
        /// list.
        /// </summary>
        public DelegateCommand AddNewTruckTypeCommand =>
            GetCommand(() => AddNewTruckTypeCommand, (string name) =>
            {
                _truckTypeProvider.Add(name, (model) =>
                {
                    TruckTypes.Insert(0, model);
                    TruckType = model;
                });
            });
        /// <summary>
        /// Each task command below forwards to a method of the same name; only
        /// CompletedTasksListCommand has a can-execute predicate.
        /// </summary>
        public DelegateCommand OpenTasksListCommand => GetCommand(() => OpenTasksListCommand, OpenTasksList);

        /// <summary>
        /// The parameter is the task row, read as an INameModel, that OpenTaskInWeb receives.
        /// </summary>
        public DelegateCommand OpenTaskInWebCommand => GetCommand(() => OpenTaskInWebCommand, (INameModel task) => OpenTaskInWeb(task));

        public DelegateCommand AddNewUserTaskCommand => GetCommand(() => AddNewUserTaskCommand, AddNewUserTask);

        /// <summary>
        /// The completed-tasks list is gated by CanOpenCompletedTask, so it can be disabled while
        /// the open-task commands above stay available.
        /// </summary>
        public DelegateCommand CompletedTasksListCommand => GetCommand(() => CompletedTasksListCommand, CompletedTasksList, CanOpenCompletedTask);
    }
}
