/*
 * Manages the ship order schedule list's state and a few of its actions. The constructor only
 * stores injected services and child panels in fields and properties, and loads no data. The bound
 * properties mostly follow one pattern: the setter writes a backing field and raises a change
 * notification, which lets filter and display controls bind two-way. The handler methods each
 * follow the same order: read the current selection or the model passed in, then call a remote
 * service if needed, then update state or reload the list through RefreshData. UnHoldOrder keeps
 * the busy indicator on from its first step until its finally block runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Scheduling;
using Microsoft.CodeAnalysis;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Helpers.HotKeys;
using OMS.Helpers.Report;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Route;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.VendorCredit;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Remote.Services.Schedule.Route;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using OMS.ViewModels.Item;
using OMS.ViewModels.Orders;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.PickOrder;
using OMS.ViewModels.PickOrder.DetailPanels;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.ShipOrders.DetailedPanels.Split;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;
using OMS.ViewModels.ShipOrders.ScheduleList.Helpers;
using OMS.ViewModels.TransferOrder.DetailedPanels;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using OMS.ViewModels.VendorCredit.QuickView;
using MireDex.Client.Utils;
using OMS.ECommerce.Models;
using OMS.Helpers;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Schedule;
using OMS.UnitOfMeasure.Models;
using OMS.Remote.Services;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Schedule.Common.ViewModels;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.ItemReceipt;
using System.Windows;
using OMS.Shared.Common.Extensions;
using OMS.Domain;
using System.Text.Json.Nodes;
using System.Windows.Input;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Orders;
using System.Windows.Controls;
using System.Windows.Threading;
using OMS.Core.Models;
using OMS.UnitOfMeasure.Models.Item;
using Nito.AsyncEx;
using OMS.Client.Data;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using HotKeysService = OMS.Controls.Helpers.HotKeys.HotKeysService;
using ThreadingTask = System.Threading.Tasks.Task;
using OMS.Utils.Constants;
using OMS.ViewModels.Customer.Managers;
using OMS.Core.Base;
using OMS.ViewModels.ShipOrders.ScheduleList.Models;
using OMS.Shared.Common.Models.Order;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.Helpers.CartonLabelPrint;
using OMS.Utils.Helpers;
using OMS.Core.Helpers;
using OMS.Shared.Common.DateRange;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    /// <summary>
    /// Represents a view model for the list of shipping orders.
    /// </summary>
    public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>,
        IListViewModelWithStatuses
    {
        /// <summary>
        /// Starts as true; it is protected, so derived view models can read and change it.
        /// </summary>
        protected bool _showAll = true;

        /// <summary>
        /// Takes the selected orders off hold after the user confirms. It turns the busy indicator
        /// on, checks that at least one applicable order is held, and builds a confirmation text
        /// with the order count and an optional routing note. Only after OK does it send the
        /// resolved ids to the ship order service, then it reloads the list. The finally block
        /// clears the busy indicator whether the method returns early, is cancelled, or throws
        /// inside the try.
        /// </summary>
        private async ThreadingTask UnHoldOrder()
        {
            Wait(true);
            var shipOrders = GetApplicableShipOrderModels();
            try
            {
                // All returns true for an empty sequence, so an empty selection also gets this
                // message instead of a confirmation. The early return still reaches the finally
                // block, so the busy indicator is cleared.
                if (shipOrders.All(x => x.HoldOrder == false))
                {
                    _messageDialog.Show($"To {UnholdName}, please check orders marked as {HoldName}.", MessageBoxButton.OK);
                    return;
                }
                // The ids come from the shared selection resolver and are awaited before counting,
                // because with AllSelected the ids can differ from the loaded models.
                var orderIds = await ResolveSelectedOrderIdsAsync();
                // With AllSelected the count is the number of resolved ids. Otherwise only held
                // orders among the applicable models are counted. For example, with 5 applicable
                // orders of which 2 are held, and AllSelected false, the text reads "2 Orders will
                // be …".
                var count = AllSelected ? orderIds.Count : shipOrders.Count(x => x.HoldOrder);
                var text = $"{count} Orders will be {UnholdName}.";
                // The note is built from the same count. When it is not null, it is appended after
                // a blank line, so the dialog shows the count sentence first and then the routing
                // note as its own paragraph.
                var routingNote = BuildSkippedRoutingDocumentsNote(count);
                if (routingNote != null)
                    text += Environment.NewLine + Environment.NewLine + routingNote;
                // Cancel or closing the dialog skips both the service call and the refresh, so no
                // order or list state changes.
                if (_messageDialog.Show(text, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The ids are sent as one batch, and the list is reloaded only after the
                    // toggle call finishes. Reloading first would show the old hold flags.
                    await _shipOrderService.ToggleHoldOrder(orderIds);
                    await RefreshData();
                }
            }
            finally
            {
                // Clears the busy indicator turned on at the start of the method. Because it sits
                // in finally, it also runs after the early return when no order is held.
                Wait(false);
            }
        }

        /// <summary>
        /// The command is enabled whenever applicable orders exist, even if none is held. In that
        /// case UnHoldOrder itself explains to the user that held orders must be checked.
        /// </summary>
        private bool CanUnHoldOrder()
        {
            return HasApplicableShipOrders();
        }

        /// <summary>
        /// Fills the fulfillment popup from the clicked model. A null model, or a model whose
        /// DetailedInfo is null or empty, leaves the current popup contents and visibility
        /// unchanged.
        /// </summary>
        private void ShowFulfillmentInfo(ShipOrderFulfillmentModel model)
        {
            if (model == null)
                return;
            if (model.DetailedInfo == null || model.DetailedInfo.Count == 0)
                return;
            // The detail rows go into a new collection instead of being added to the old one. The
            // change notification on the next line then makes bindings pick up the replaced
            // instance.
            _currentFulfillmentOrderInfo = new ObservableRangeCollection<ShipOrderFulfillmentOrderInfoDto>(model.DetailedInfo);
            RaisePropertyChanged(() => CurrentFulfillmentOrderInfo);
            // The flag is set only after the data has been replaced, so the popup never opens with
            // the previous model's rows.
            _showFulfillmentPopup = true;
        }

        /// <summary>
        /// Loads the orders on the selected row's shipping route and marks the route details as
        /// shown. It does nothing when no row is selected, when the row has no model, or when
        /// ShippingRouteId is null.
        /// </summary>
        public async ThreadingTask ShowRouteDetailsAsync()
        {
            // The property pattern `is not { } routeId` both checks for null and unwraps the
            // nullable id into routeId. The id is used as a plain value in the service call.
            if (SelectedModel?.Model?.ShippingRouteId is not { } routeId)
                return;
            // The flag is set before the await, so it is already true while the route orders are
            // still loading.
            _showRouteDetails = true;
            var orders = await _shippingRouteService.LoadRouteInfoAsync(routeId);
            // The loaded orders are wrapped in a new collection that replaces the previous route
            // details.
            _routeDetails = new ObservableRangeCollection<ShippingRouteOrderInfoDto>(orders);
        }

        /// <summary>
        /// Opens the document behind a linked name model through the transaction navigation helper.
        /// A null model, or a model with a null Id, is ignored.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model?.Id == null)
                return;
            // The returned task is passed to Forget. This method stays synchronous and does not
            // wait for navigation to finish. The two trailing arguments are passed as null.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null).Forget();
        }

        /// <summary>
        /// Maps each list item model to its item view model for appointment display. Lookups rely
        /// on the model type's equality, and each model can appear as a key only once.
        /// </summary>
        private readonly Dictionary<ShipOrderScheduleListItemModel, ShipOrderScheduleListItemViewModel> _appointmentItemViewModels = new Dictionary<ShipOrderScheduleListItemModel, ShipOrderScheduleListItemViewModel>();

        /// <summary>
        /// Receives every service, helper and child panel the list needs, and passes viewParams,
        /// the shipping schedule service, the navigation manager and the messenger to the base list
        /// view model. The body only assigns references, sets parent links on two child panels, and
        /// subscribes to one panel event, so no data is loaded here.
        /// </summary>
        public ShipOrderScheduleListViewModel(ViewParams viewParams,
            ShipOrderService service,
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager,
            CustomerService customerService,
            UserSettings userSettings,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            TruckTypeService truckTypeService,
            SearchItemViewModel searchItemViewModel,
            BrandService brandService,
            CategoryService categoryService,
            CompanySettingsProvider companySettingsProvider,
            ShipOrderPrintService shipOrderPrintService,
            ShippingScheduleService shippingScheduleService,
            CarrierService carrierService,
            DynamicDictionaryService dynamicDictionaryService,
            MessageDialog messageDialog,
            SecurityManager securityManager,
            ShipOrderScheduleViewItemsDetailedPanelViewModel shipOrderScheduleViewItemsDetailedPanelViewModel,
            ScheduleShipOrderDetailedPanelViewModel scheduleShipOrderDetailedPanelViewModel,
            ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
            InvoiceService invoiceService,
            InvoicePrintService invoicePrintService,
            LabelService labelService,
            CustomerTypeService customerTypeService,
            ShipOrderPrintManager shipOrderPrintManager,
            ScheduleDocumentPrintDispatcher scheduleDocumentPrintDispatcher,
            PrinterSettingManager printerSettingManager,
            WarehouseService warehouseService,
            ShipOrderItemService shipOrderItemService,
            DialogHelper dialogHelper,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
            CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
            TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel,
            ShipOrderQuickViewPanelViewModel shipOrderQuickViewPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
            VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
            BulkSendEmailViewModel sendEmailToTrackingCompaniesPanel,
            SplitShipOrderListByItemsDetailedPanelViewModel splitShipOrderListByItemsDetailedPanelViewModel,
            PaymentTermService paymentTermService,
            OrderListViewItemsPanelViewModel saleOrderListViewItemsPanelViewModel,
            ModulesSettingsStorage modulesSettingsStorage,
            BillOfLadingPrintService billOfLadingPrintService,
            ECommerceTrackingInfoDetailedPanelViewModel trackingInfoPanel,
            TransferOrderService transferOrderService,
            ItemReceiptService itemReceiptService,
            ISendNotificationManager sendNotificationManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            SalesRepresentativeService salesRepService,
            EcommerceShippingScheduleService ecommerceShippingScheduleService,
            HotKeysService hotKeysService,
            UserOrderActivityService userOrderActivityService,
            TransferOrderActionsManagerPanelViewModel transferOrderActionsManagerPanelViewModel,
            SaleOrderService saleOrderService,
            CreateLtlLabelManager createLtlLabelManager,
            PalletService palletService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            WebPortalNavigationHelper webPortalNavigationHelper,
            DriverService driverService,
            OrderChecklistManager orderChecklistManager,
            LabelPrintProvider labelPrintProvider,
            UserService userService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            PickOrderService pickOrderService,
            VendorService vendorService,
            PickOrderQuickViewDetailedPanelViewModel pickOrderQuickViewDetailedPanelViewModel,
            ShippingRouteService shippingRouteService,
            DocumentTagService documentTagService,
            DocumentTagWorkflowService documentTagWorkflowService,
            AttentionNeededReasonService attentionNeededReasonService,
            AccountLockService accountLockService,
            OrderLockService orderLockService,
            ShipBeforePrintManager shipBeforePrintManager,
            ShippingScheduleRoutingBucketRule shippingScheduleRoutingBucketRule,
            DebtHoldService debtHoldService,
            ShipOrdersController shipOrdersController,
            ReserveOrderItemsController reserveOrderItemsController,
            DocumentCreatorController documentCreatorController,
            LandedCostService landedCostService,
            ShippingService shippingService,
            PrintPreviewHelper printPreviewHelper,
            OMS.Remote.Services.Orders.Packing.OrderPackingLabelInfoService orderPackingLabelInfoService,
            OMS.Remote.Services.Orders.Packing.OrderPackingListInfoService orderPackingListInfoService,
            OMS.Remote.Services.Orders.Packing.OrderPickListInfoService orderPickListInfoService,
            OMS.Remote.Services.Orders.Packing.PickingImportService pickingImportService,
            OMS.Remote.Services.Orders.Packing.ListCurrentShipPoService listCurrentShipPoService,
            ListParameterAggregator listParameterAggregator)
            : base(viewParams, shippingScheduleService, navigationManager, messenger)
        {
            _landedCostService = landedCostService;
            _shippingService = shippingService;
            _printPreviewHelper = printPreviewHelper;
            _orderPackingLabelInfoService = orderPackingLabelInfoService;
            _orderPackingListInfoService = orderPackingListInfoService;
            _orderPickListInfoService = orderPickListInfoService;
            _pickingImportService = pickingImportService;
            _listCurrentShipPoService = listCurrentShipPoService;
            _listParameterAggregator = listParameterAggregator;
            _debtHoldService = debtHoldService;
            _shipOrdersController = shipOrdersController;
            _reserveOrderItemsController = reserveOrderItemsController;
            _documentCreatorController = documentCreatorController;
            // The refresh service gets a lambda, not a method result. Each call it makes later
            // runs this instance's RefreshData at that moment, using whatever filters are current
            // then.
            _refreshDataService = new ScheduleRefreshDataService(() => RefreshData(), shippingScheduleService);
            _orderLockService = orderLockService;
            _shippingScheduleRoutingBucketRule = shippingScheduleRoutingBucketRule;
            _accountLockService = accountLockService;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            // The parameter named service is the ship order service that UnHoldOrder uses to
            // toggle hold state.
            _shipOrderService = service;
            _userSettings = userSettings;
            _truckTypeService = truckTypeService;
            _brandService = brandService;
            _categoryService = categoryService;
            _carrierService = carrierService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _companySettingsProvider = companySettingsProvider;
            _shipOrderPrintService = shipOrderPrintService;
            _shippingScheduleService = shippingScheduleService;
            _messageDialog = messageDialog;
            _securityManager = securityManager;
            _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
            _invoiceService = invoiceService;
            _invoicePrintService = invoicePrintService;
            _labelService = labelService;
            _customerTypeService = customerTypeService;
            _shipOrderPrintManager = shipOrderPrintManager;
            _scheduleDocumentPrintDispatcher = scheduleDocumentPrintDispatcher;
            _viewParams = viewParams;
            _printerSettingManager = printerSettingManager;
            _warehouseService = warehouseService;
            _shipOrderItemService = shipOrderItemService;
            _paymentTermService = paymentTermService;
            _dialogHelper = dialogHelper;
            _modulesSettingsStorage = modulesSettingsStorage;
            _transferOrderService = transferOrderService;
            _itemReceiptService = itemReceiptService;
            _billOfLadingPrintService = billOfLadingPrintService;
            _sendNotificationManager = sendNotificationManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _salesRepService = salesRepService;
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
            _hotKeysService = hotKeysService;
            _palletService = palletService;
            _createLtlLabelManager = createLtlLabelManager;
            _userOrderActivityService = userOrderActivityService;
            _saleOrderService = saleOrderService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _driverService = driverService;
            _orderChecklistManager = orderChecklistManager;
            _labelPrintProvider = labelPrintProvider;
            _userService = userService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _pickOrderService = pickOrderService;
            _vendorService = vendorService;
            // The column selector is exposed as a property, so the view can bind to it directly.
            ColumnSelector = columnSelector;

            SearchItemViewModel = searchItemViewModel;
            // Setting the parent gives the item search panel a reference back to this list.
            SearchItemViewModel.ParentViewModel = this;
            // Marks the search panel with IsNotNeedRefresh set to true right after linking it to
            // this list.
            SearchItemViewModel.IsNotNeedRefresh = true;
            TrackingInfoPanel = trackingInfoPanel;
            ShipOrderScheduleViewItemsDetailedPanelViewModel = shipOrderScheduleViewItemsDetailedPanelViewModel;
            // Gives the view-items panel a reference back to this list, the same way as the item
            // search panel.
            ShipOrderScheduleViewItemsDetailedPanelViewModel.ParentViewModel = this;

            SaleOrderListViewItemsPanelViewModel = saleOrderListViewItemsPanelViewModel;

            SplitShipOrderListByItemsDetailedPanelViewModel = splitShipOrderListByItemsDetailedPanelViewModel;

            ScheduleOrderDetailedPanel = scheduleShipOrderDetailedPanelViewModel;

            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            ShipOrderQuickViewDetailedPanel = shipOrderQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;

            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            TransferOrderQuickViewPanel = transferOrderQuickViewPanelViewModel;
            SendEmailToTrackingCompaniesPanel = sendEmailToTrackingCompaniesPanel;
            // The pick order quick view panel is stored in a private field, not in the public
            // PickOrderQuickViewDetailedPanel property declared below.
            _pickOrderQuickViewDetailedPanel = pickOrderQuickViewDetailedPanelViewModel;
            _shippingRouteService = shippingRouteService;
            _documentTagService = documentTagService;
            _documentTagWorkflowService = documentTagWorkflowService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _shipBeforePrintManager = shipBeforePrintManager;

            TransferOrderActionsManagerPanelViewModel = transferOrderActionsManagerPanelViewModel;
            // Adds TransferOrderActionsManagerPanelViewModel_Saved to the panel's Saved handlers.
            // The handler runs each time that panel raises Saved, and it is added once per list
            // instance.
            TransferOrderActionsManagerPanelViewModel.Saved.Add(TransferOrderActionsManagerPanelViewModel_Saved);
        }
        
        /// <summary>
        /// Get or Set property of Detailed View Model for ShipOrderScheduleViewItemsDetailedPanelViewModel.
        /// </summary>
        public ShipOrderScheduleViewItemsDetailedPanelViewModel ShipOrderScheduleViewItemsDetailedPanelViewModel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for OrderListViewItemsPanelViewModel.
        /// </summary>
        public OrderListViewItemsPanelViewModel SaleOrderListViewItemsPanelViewModel { get; private set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for SplitShipOrderListByItemsDetailedPanelViewModel.
        /// </summary>
        public SplitShipOrderListByItemsDetailedPanelViewModel SplitShipOrderListByItemsDetailedPanelViewModel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for SaleOrderQuickViewPanelViewModel.
        /// </summary>
        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for CustomerQuickViewDetailedPanelViewModel.
        /// </summary>
        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for TransferOrderQuickViewPanelViewModel.
        /// </summary>
        public TransferOrderQuickViewPanelViewModel TransferOrderQuickViewPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for ShipOrderQuickViewPanelViewModel.
        /// </summary>
        public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for CustomerCreditQuickViewPanelViewModel.
        /// </summary>
        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for PurchaseOrderQuickViewPanelViewModel.
        /// </summary>
        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for VendorCreditQuickViewDetailedPanelViewModel.
        /// </summary>
        public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for ScheduleOrderDetailedPanel.
        /// </summary>
        public ScheduleShipOrderDetailedPanelViewModel ScheduleOrderDetailedPanel { get; set; }

        /// <summary>
        /// Get or Set property of Detailed View Model for TrackingInfoPanel.
        /// </summary>
        public ECommerceTrackingInfoDetailedPanelViewModel TrackingInfoPanel { get; set; }

        /// <summary>
        /// A plain auto-property with no change notification. The view sees a new value only if it
        /// reads the property again.
        /// </summary>
        public PickOrderQuickViewDetailedPanelViewModel PickOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool PrintWithoutPackingSlipByDefault { get => _printWithoutPackingSlipByDefault; set { _printWithoutPackingSlipByDefault = value; RaisePropertyChanged(() => PrintWithoutPackingSlipByDefault); } }

        /// <summary>
        /// Get or Set property of Detailed View Model for TransferOrderActionsManagerPanelViewModel.
        /// </summary>
        public TransferOrderActionsManagerPanelViewModel TransferOrderActionsManagerPanelViewModel { get; set; }

        /// <summary>
        /// Read-only for bindings: the value comes from the backing field, and this property raises
        /// no notification of its own.
        /// </summary>
        public bool FocusSHONumber
        {
            get => _focusSHONumber;
        }

        /// <summary>
        /// Get property of Selected Scheduling Bucket.
        /// </summary>
        public ShipOrderSchedulingBucket SelectedBucket { get => _selectedBucket; set { _selectedBucket = value; RaisePropertyChanged(() => SelectedBucket); } }

        /// <summary>
        /// Date shown by the scheduler view. Like the other simple setters, it notifies but does
        /// not reload data.
        /// </summary>
        public DateTime SchedulerDate { get => _schedulerDate; set { _schedulerDate = value; RaisePropertyChanged(() => SchedulerDate); } }

        /// <summary>
        /// Replacing the list raises a notification. Changing items inside the existing list does
        /// not.
        /// </summary>
        public List<AppointmentsBaseResource> AppointmentsResources { get => _appointmentsResources; set { _appointmentsResources = value; RaisePropertyChanged(() => AppointmentsResources); } }

        /// <summary>
        /// Appointments are replaced as a whole list, so the scheduler rebinds only when a new list
        /// is assigned.
        /// </summary>
        public List<ShipOrderScheduleListAppointmentModel> Appointments { get => _appointments; set { _appointments = value; RaisePropertyChanged(() => Appointments); } }

        /// <summary>
        /// Get property of Selected Appointments.
        /// </summary>
        public List<ShipOrderScheduleListAppointmentModel> SelectedAppointments { get => _selectedAppointments; set { _selectedAppointments = value; RaisePropertyChanged(() => SelectedAppointments); } }

        /// <summary>
        /// Get property of SelectedListContentViewType.
        /// </summary>
        public ListContentViewType SelectedListContentViewType { get => _selectedListContentViewType; set { _selectedListContentViewType = value; RaisePropertyChanged(() => SelectedListContentViewType); RefreshData().Forget(); } }

        /// <summary>
        /// Get property of SelectedSchedulerType.
        /// </summary>
        public ViewType SelectedSchedulerType { get => _selectedSchedulerType; set { _selectedSchedulerType = value; RaisePropertyChanged(() => SelectedSchedulerType); } }

        /// <summary>
        /// Get property of IsExtendedSearch.
        /// </summary>
        public bool IsExtendedSearch { get => _isExtendedSearch; set { _isExtendedSearch = value; RaisePropertyChanged(() => IsExtendedSearch); } }

        /// <summary>
        /// Get property of DateRange.
        /// </summary>
        public DateRange DateRange { get => _dateRange; set { _dateRange = value; RaisePropertyChanged(() => DateRange); } }

        /// <summary>
        /// Holds the ids of the selected zones. Because it is a HashSet, adding an id that is
        /// already there has no effect.
        /// </summary>
        private HashSet<long> _selectedZoneIds = new HashSet<long>();

        /// <summary>
        /// Replacing the zone collection raises a notification. Changes inside the collection rely
        /// on the collection's own change events.
        /// </summary>
        public ObservableCollection<ScheduleZoneViewModel> ShippingZones { get => _shippingZones; set { _shippingZones = value; RaisePropertyChanged(() => ShippingZones); } }

        /// <summary>
        /// The text filters from here on only store the entered text and notify. None of them
        /// reloads the list when it changes.
        /// </summary>
        public string SourceOrderNumber { get => _sourceOrderNumber; set { _sourceOrderNumber = value; RaisePropertyChanged(() => SourceOrderNumber); } }

        public string ShippingOrderNumber { get => _shippingOrderNumber; set { _shippingOrderNumber = value; RaisePropertyChanged(() => ShippingOrderNumber); } }

        public string RouteNumber { get => _routeNumber; set { _routeNumber = value; RaisePropertyChanged(() => RouteNumber); } }

        public string TrackingNumber { get => _trackingNumber; set { _trackingNumber = value; RaisePropertyChanged(() => TrackingNumber); } }

        /// <summary>
        /// The three date range filters here are separate properties, so a sales order date, a ship
        /// date and a requested ship date can each be set on their own.
        /// </summary>
        public DateRange SoDateRange { get => _soDateRange; set { _soDateRange = value; RaisePropertyChanged(() => SoDateRange); } }

        public DateRange ShipDateRange { get => _shipDateRange; set { _shipDateRange = value; RaisePropertyChanged(() => ShipDateRange); } }

        public DateRange RequestedShipDateRange { get => _requestedShipDateRange; set { _requestedShipDateRange = value; RaisePropertyChanged(() => RequestedShipDateRange); } }

        /// <summary>
        /// Customer choices for the filter. SelectedCustomer below holds the chosen entry.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

        public string CustomerPO { get => _customerPo; set { _customerPo = value; RaisePropertyChanged(() => CustomerPO); } }

        public string ShipTo { get => _shipTo; set { _shipTo = value; RaisePropertyChanged(() => ShipTo); } }

        /// <summary>
        /// Replacing the status collection raises a notification. Adding to or removing from the
        /// existing collection relies on ObservableRangeCollection's own change events.
        /// </summary>
        public ObservableRangeCollection<ShipOrderStatus> SelectedOrderStatuses { get => _selectedOrderStatuses; set { _selectedOrderStatuses = value; RaisePropertyChanged(() => SelectedOrderStatuses); } }

        public ObservableRangeCollection<PickedStatus> SelectedPickedStatuses { get => _selectedPickedStatuses; set { _selectedPickedStatuses = value; RaisePropertyChanged(() => SelectedPickedStatuses); } }

        /// <summary>
        /// Starts as true, so by default all inventory statuses count as selected.
        /// </summary>
        private bool _allInventoryStatusesSelected = true;

        /// <summary>
        /// Starts as true, so by default all account statuses count as selected.
        /// </summary>
        private bool _allAccountStatusesSelected = true;

        /// <summary>
        /// The chosen QC sub-statuses are kept separately from QcSubStatusOptions, the list of
        /// choices below.
        /// </summary>
        public ObservableRangeCollection<OMS.Models.Shared.NameValueModel<QcSubStatus>> SelectedQcSubStatuses { get => _selectedQcSubStatuses; set { _selectedQcSubStatuses = value; RaisePropertyChanged(() => SelectedQcSubStatuses); } }

        public List<OMS.Models.Shared.NameValueModel<QcSubStatus>> QcSubStatusOptions { get => _qcSubStatusOptions; set { _qcSubStatusOptions = value; RaisePropertyChanged(() => QcSubStatusOptions); } }

        /// <summary>
        /// Both picker lists are plain Lists, so only assigning a new list notifies the view.
        /// </summary>
        public List<OMS.Models.Shared.User.UserListItemDto> SelectedPickers { get => _selectedPickers; set { _selectedPickers = value; RaisePropertyChanged(() => SelectedPickers); } }

        public List<OMS.Models.Shared.User.UserListItemDto> Pickers { get => _pickers; set { _pickers = value; RaisePropertyChanged(() => Pickers); } }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        /// <summary>
        /// Read-only view of the flag that ShowFulfillmentInfo sets. This property raises no change
        /// notification of its own.
        /// </summary>
        public bool ShowFulfillmentPopup => _showFulfillmentPopup;

        /// <summary>
        /// Returns the collection that ShowFulfillmentInfo creates, and is null until that method
        /// first runs with a non-empty model.
        /// </summary>
        public ObservableRangeCollection<ShipOrderFulfillmentOrderInfoDto> CurrentFulfillmentOrderInfo => _currentFulfillmentOrderInfo;
        /// <summary>
        /// Read-only view of the flag that ShowRouteDetailsAsync sets before it loads the route
        /// orders.
        /// </summary>
        public bool ShowRouteDetails => _showRouteDetails;

        /// <summary>
        /// Returns the collection that ShowRouteDetailsAsync assigns after its service call
        /// finishes.
        /// </summary>
        public ObservableRangeCollection<ShippingRouteOrderInfoDto> RouteDetails => _routeDetails;

        public WarehouseDto Warehouse { get => _warehouse; set { _warehouse = value; RaisePropertyChanged(() => Warehouse); } }

        /// <summary>
        /// The attention flags are kept as independent booleans, so these setters do not reset each
        /// other.
        /// </summary>
        public bool AttentionOnly { get => _attentionOnly; set { _attentionOnly = value; RaisePropertyChanged(() => AttentionOnly); } }

        public bool PickOrderAttentionOnly { get => _pickOrderAttentionOnly; set { _pickOrderAttentionOnly = value; RaisePropertyChanged(() => PickOrderAttentionOnly); } }

        /// <summary>
        /// Each tag is wrapped in a selectable wrapper, so the view can toggle tags without a
        /// separate selected list.
        /// </summary>
        public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags { get => _tags; set { _tags = value; RaisePropertyChanged(() => Tags); } }
        public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons { get => _attentionNeededReasons; set { _attentionNeededReasons = value; RaisePropertyChanged(() => AttentionNeededReasons); } }

        /// <summary>
        /// AttentionNeededOnly and NoAttentionNeededOnly are stored separately. Setting one does
        /// not clear the other.
        /// </summary>
        public bool AttentionNeededOnly { get => _attentionNeededOnly; set { _attentionNeededOnly = value; RaisePropertyChanged(() => AttentionNeededOnly); } }

        public bool NoAttentionNeededOnly { get => _noAttentionNeededOnly; set { _noAttentionNeededOnly = value; RaisePropertyChanged(() => NoAttentionNeededOnly); } }

        /// <summary>
        /// Printed and NotPrinted are independent flags. Both can be true at the same time, since
        /// neither setter changes the other.
        /// </summary>
        public bool Printed { get => _printed; set { _printed = value; RaisePropertyChanged(() => Printed); } }

        public bool NotPrinted { get => _notPrinted; set { _notPrinted = value; RaisePropertyChanged(() => NotPrinted); } }

        public bool ChargeCC { get => _chargeCC; set { _chargeCC = value; RaisePropertyChanged(() => ChargeCC); } }

        /// <summary>
        /// HoldOrder and UnholdOrder are filter flags for the list and are separate from the
        /// HoldOrder field on each ship order model.
        /// </summary>
        public bool HoldOrder { get => _holdOrder; set { _holdOrder = value; RaisePropertyChanged(() => HoldOrder); } }

        public bool UnholdOrder { get => _unholdOrder; set { _unholdOrder = value; RaisePropertyChanged(() => UnholdOrder); } }

        /// <summary>
        /// The three label flags are stored independently. No setter clears the others.
        /// </summary>
        public bool HasLabel { get => _hasLabel; set { _hasLabel = value; RaisePropertyChanged(() => HasLabel); } }

        public bool HasNotLabel { get => _hasNotLabel; set { _hasNotLabel = value; RaisePropertyChanged(() => HasNotLabel); } }

        public bool HasPartialLabel { get => _hasPartialLabel; set { _hasPartialLabel = value; RaisePropertyChanged(() => HasPartialLabel); } }

        /// <summary>
        /// A plain filter flag stored with a change notification, like the other boolean filters.
        /// </summary>
        public bool HasNoRoute { get => _hasNoRoute; set { _hasNoRoute = value; RaisePropertyChanged(() => HasNoRoute); } }

        /// <summary>
        /// Backed by the user settings object, not by a field of this view model, so the value
        /// lives in those settings.
        /// </summary>
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            // SetProperty writes the value through the expression into _userSettings and notifies
            // ViewAll. Reading the property then returns what the settings hold.
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
        }

        public string RefNumber { get => _refNumber; set { _refNumber = value; RaisePropertyChanged(() => RefNumber); } }

        public string PickupNumber { get => _pickupNumber; set { _pickupNumber = value; RaisePropertyChanged(() => PickupNumber); } }

        /// <summary>
        /// Pickup date filter, stored next to RefNumber and PickupNumber.
        /// </summary>
        public DateRange PickupDateRange { get => _pickupDateRange; set { _pickupDateRange = value; RaisePropertyChanged(() => PickupDateRange); } }

        public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set { _paymentTerms = value; RaisePropertyChanged(() => PaymentTerms); } }

        /// <summary>
        /// Selected payment term. PaymentTerms above holds the choices.
        /// </summary>
        public PaymentTermDto PaymentTerm { get => _paymentTerm; set { _paymentTerm = value; RaisePropertyChanged(() => PaymentTerm); } }

        public ObservableRangeCollection<NameDto> TruckTypes { get => _truckTypes; set { _truckTypes = value; RaisePropertyChanged(() => TruckTypes); } }

        public NameDto SelectedTruckType { get => _selectedTruckType; set { _selectedTruckType = value; RaisePropertyChanged(() => SelectedTruckType); } }

        /// <summary>
        /// Vendor choices and vendor selections are both plain Lists. Only assigning a whole new
        /// list notifies the view.
        /// </summary>
        public List<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }

        public List<VendorListDto> SelectedVendors { get => _selectedVendors; set { _selectedVendors = value; RaisePropertyChanged(() => SelectedVendors); } }

        public ObservableRangeCollection<DriverListDto> Drivers { get => _drivers; set { _drivers = value; RaisePropertyChanged(() => Drivers); } }

        /// <summary>
        /// Selected driver. Drivers above holds the choices.
        /// </summary>
        public DriverListDto SelectedDriver { get => _selectedDriver; set { _selectedDriver = value; RaisePropertyChanged(() => SelectedDriver); } }

        /// <summary>
        /// Filter flag stored with a change notification.
        /// </summary>
        public bool OnlyNoTruck { get => _onlyNoTruck; set { _onlyNoTruck = value; RaisePropertyChanged(() => OnlyNoTruck); } }

        public ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }

        /// <summary>
        /// Selected brands are kept as a List, separate from the observable Brands collection of
        /// choices.
        /// </summary>
        public List<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }
        public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }

        /// <summary>
        /// Selected categories are kept as a List, separate from the observable Categories
        /// collection of choices.
        /// </summary>
        public List<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }

        /// <summary>
        /// Nullable, so null can mean that no hold reason is chosen.
        /// </summary>
        public OrderHoldOnReason? SelectedOrderHoldOnReason { get => _selectedOrderHoldOnReason; set { _selectedOrderHoldOnReason = value; RaisePropertyChanged(() => SelectedOrderHoldOnReason); } }

        public ObservableCollection<LabelDto> Labels { get => _labels; set { _labels = value; RaisePropertyChanged(() => Labels); } }

        /// <summary>
        /// Selected labels are a List, separate from the observable Labels collection of choices.
        /// Assigning a new list raises the notification.
        /// </summary>
        public List<LabelDto> SelectedLabels { get => _selectedLabels; set { _selectedLabels = value; RaisePropertyChanged(() => SelectedLabels); } }
    }
}
