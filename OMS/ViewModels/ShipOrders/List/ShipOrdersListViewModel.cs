/*
 * Runs the ship order list screen. Values from the search panel are copied into a ShipOrderFilter
 * by ApplySearchParams, and MapSearchResultToItems wraps each result row in a row view model.
 * ShipOrderService then reloads the bucket, tag and attention-needed reason counters against that
 * same filter. InitializeInternal reads company settings before the base initialization, then
 * loads payment terms, tags and reasons, and subscribes to UserSettings so that any settings
 * change reloads the data. Five quick-view panels share the screen, and each Show method here
 * opens one panel and hides the other four. Other commands handle paged lookups, landed cost and
 * order locks, and some of them hand input to the next screen through the shared ViewParams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm.UI;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.Dialogs.Models;
using System.Threading;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.UserTask;
using OMS.Shared.Common;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Core.Helpers;
using System.Linq;
using System.Collections.ObjectModel;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.Core.Providers;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared;
using System.Runtime.CompilerServices;
using OMS.UserControls;
using OMS.Core.Helpers;
using OMS.Domain.Models.DocumentTags;
using OMS.Helpers;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.ViewModels.ShipOrders.List
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ShipOrdersListViewModel : SelectableListViewModel<ShipOrderListItemModel, ShipOrderFilter, ShipOrderListItemViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ShipOrderService _shipOrderService;
        private readonly CustomerService _customerService;
        private readonly UserSettings _userSettings;
        private readonly ShippingMethodService _shippingMethodService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;
        private readonly ShipOrderItemService _shipOrderItemService;
        private readonly PaymentTermService _paymentTermService;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagWorkflowService _documentTagWorkflowService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly ShipBeforePrintManager _shipBeforePrintManager;

        /// <summary>
        /// The parent is held through WeakReferenceEx. The property getter returns null when this
        /// field was never set, and otherwise returns whatever the wrapper's Target yields.
        /// </summary>
        private WeakReferenceEx<Orders.OrderLinkedDocumentsViewModel> _parentOrderLinkedDocumentsModel;

        /// <summary>
        /// These are the backing fields of the search panel. ApplySearchParams reads them through
        /// their properties. ClearFilter and InitFilterParams write the fields directly and raise
        /// each change notification themselves.
        /// </summary>
        private string _salesOrderNumber;
        private string _shippingOrderNumber;
        private DateTime? _saleOrderDate;
        private DateTime? _shipmentDate;
        private string _customerName;
        private decimal? _salesOrderAmount;
        private string _shipTo;
        /// <summary>
        /// A null bucket is a real state. InitFilterParams sets _onlyHolded to true when the
        /// incoming filter carries no bucket.
        /// </summary>
        private ShipOrderBucket? _selectedStatus;
        private bool _showAdvantageSearchOption;
        private ShipOrderCounters _counters;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private string _customerPhone;
        private bool _onlyHolded;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private bool _paymentReceived;
        private bool _attentionNeeded;
        private string _barcode;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        /// <summary>
        /// The multi-select lists start as null and ClearFilter sets them to empty lists.
        /// ApplySearchParams maps null to a null id list and an empty list to an empty id list, so
        /// the filter sent after a clear is not the same as the one sent at start.
        /// </summary>
        private List<PaymentTermDto> _selectedPaymentTerms;
        private List<NameDescriptionDto> _selectedCategories;
        private List<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<BrandDto> _brands;
        private NameDto _selectedShippingMethod;
        private ObservableRangeCollection<NameDto> _shippingMethods;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly PrinterSettingManager _printerSettingManager;
        /// <summary>
        /// LoadShipOrderTags fills this list with the active tags plus one extra entry whose Id is
        /// -1.
        /// </summary>
        private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
        private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
        private bool _attentionNeededOnly;
        private bool _noAttentionNeededOnly;
        private readonly OrderLockService _orderLockService;

        /// <summary>
        /// The constructor only stores dependencies and attaches the five quick-view panels.
        /// Nothing is loaded from services here; lookups, tags and reasons are loaded in
        /// InitializeInternal.
        /// </summary>
        public ShipOrdersListViewModel(ViewParams viewParams, ShipOrderService service, NavigationExplorer navigationExplorer, NavigationManager navigationManager, CustomerService customerService, UserSettings userSettings,
        Messenger messenger, ColumnSelectorViewModel columnSelector,
        ShippingMethodService shippingMethod, SearchItemViewModel searchItemViewModel, BrandService brandService,
       CategoryService categoryService, CompanySettingsProvider companySettingsProvider,
       WarehouseService warehouseService, ShipOrderItemService shipOrderItemService, PaymentTermService paymentTermService,
       ShipOrderQuickViewPanelViewModel shipOrderQuickViewPanelViewModel,
       SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
       CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel, InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
		   ShipOrderPrintManager shipOrderPrintManager,		
		PrinterSettingManager printerSettingManager, ITransactionNavigationHelper transactionNavigationHelper, IFormBuilderSettingsManager formBuilderSettingsManager,
		DocumentTagService documentTagService, AttentionNeededReasonService attentionNeededReasonService, DocumentTagWorkflowService documentTagWorkflowService,
        OrderLockService orderLockService,
        WebPortalNavigationHelper webPortalNavigationHelper,
        ShipBeforePrintManager shipBeforePrintManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _orderLockService = orderLockService;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            // The same service instance is passed to the base constructor. It is kept here with
            // its concrete type for the ship-order-specific counter calls.
            _shipOrderService = service;
            _userSettings = userSettings;
            _shippingMethodService = shippingMethod;
            _brandService = brandService;
            _categoryService = categoryService;
            _companySettingsProvider = companySettingsProvider;
            _warehouseService = warehouseService;
            _shipOrderItemService = shipOrderItemService;
            _paymentTermService = paymentTermService;
            _shipOrderPrintManager = shipOrderPrintManager;
            _printerSettingManager = printerSettingManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _formBuilderSettingsManager = formBuilderSettingsManager;


            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _documentTagWorkflowService = documentTagWorkflowService;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _shipBeforePrintManager = shipBeforePrintManager;
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            // The item search view model gets this list as its ParentViewModel. ApplySearchParams
            // later reads its SelectedItem for the item filter.
            SearchItemViewModel.ParentViewModel = this;

            ShipOrderQuickViewDetailedPanel = shipOrderQuickViewPanelViewModel;
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
        }

        /// <summary>
        /// This command backs the paged customer lookup. SearchCustomersByName returns whether the
        /// requested page had any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
            }
        }

        /// <summary>
        /// This command backs the paged shipping method lookup. SearchShippingMethodsByName returns
        /// whether the requested page had any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchShippingMethodsByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippingMethodsByNameCommand, SearchShippingMethodsByName);
            }
        }

        public SimpleAsyncDelegateCommand CustomerAccountVerificationCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CustomerAccountVerificationCommand, CustomerAccountVerification);
            }
        }

        /// <summary>
        /// The command is enabled through CanPrintReport, which requires at least one checked row
        /// in Items.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintReportCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintReportCommand, PrintReport, CanPrintReport);
            }
        }

        /// <summary>
        /// The command runs AddLandedCost, which uses one selected ship order and does nothing when
        /// none is selected.
        /// </summary>
        public SimpleAsyncDelegateCommand AddLandedCostCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => AddLandedCostCommand, AddLandedCost);
            }
        }

        /// <summary>
        /// Both lock commands run LockShippingList. The false flag here locks only this shipping
        /// order, and the command can run only while SelectedModel is set.
        /// </summary>
        public SimpleAsyncDelegateCommand LockShippingListCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(
                    () => LockShippingListCommand,
                    () => LockShippingList(false),
                    () => SelectedModel != null
                );
            }
        }

        /// <summary>
        /// The true flag locks the related shipping orders as well. Like the single-order command,
        /// it can run only while SelectedModel is set.
        /// </summary>
        public SimpleAsyncDelegateCommand LockShippingAllRelatedListCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(
                    () => LockShippingAllRelatedListCommand,
                    () => LockShippingList(true),
                    () => SelectedModel != null
                );
            }
        }

        /// <summary>
        /// This command backs the paged warehouse lookup through SearchWarehousesByName.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesByNameCommand, SearchWarehousesByName);
            }
        }

        /// <summary>
        /// Unlike the sale order and customer commands, this command takes the row view model as
        /// its parameter.
        /// </summary>
        public DelegateCommand ShowShipOrderQuickViewCommand
        {
            get
            {
                return GetCommand<DelegateCommand, ShipOrderListItemViewModel>(() => ShowShipOrderQuickViewCommand, ShowShipOrderQuickView);
            }
        }

        /// <summary>
        /// The parameter is a sale order id, which goes to ShowSaleOrderQuickView.
        /// </summary>
        public DelegateCommand ShowSaleOrderQuickViewCommand
        {
            get
            {
                return GetCommand<DelegateCommand, long>(() => ShowSaleOrderQuickViewCommand, ShowSaleOrderQuickView);
            }
        }

        /// <summary>
        /// The command takes no parameter and reads the customer from SelectedModel.
        /// </summary>
        public DelegateCommand ShowCustomerQuickViewCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);
            }
        }

        /// <summary>
        /// The command is enabled when any row is checked, or when no row is checked but a current
        /// row exists (see CanBulkAssignTag).
        /// </summary>
        public SimpleAsyncDelegateCommand BulkAssignTagCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => BulkAssignTagCommand, BulkAssignTag, CanBulkAssignTag);
            }
        }

        public AsyncDelegateCommand<ShipOrderListItemModel> AssignTagToRowCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<ShipOrderListItemModel>, ShipOrderListItemModel>(() => AssignTagToRowCommand, AssignTagToRow);
            }
        }

        public SimpleAsyncDelegateCommand MarkAttentionNeededCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => MarkAttentionNeededCommand, MarkAttentionNeeded);
            }
        }

        public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);
            }
        }

        /// <summary>
        /// The route id is nullable because a row may have no route. OpenRoute ignores null.
        /// </summary>
        public DelegateCommand OpenRouteCommand
        {
            get
            {
                return GetCommand<DelegateCommand, long?>(() => OpenRouteCommand, OpenRoute);
            }
        }

        /// <summary>
        /// A null id returns without any call. Otherwise the id is handed to the web portal helper.
        /// </summary>
        private void OpenRoute(long? routeId)
        {
            if (!routeId.HasValue)
            {
                return;
            }

            _webPortalNavigationHelper.OpenRoute(routeId.Value);
        }


        public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel { get; set; }
        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }
        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }
        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// The setter always wraps the value, even when the value is null. The getter then returns
        /// the Target of that wrapper.
        /// </summary>
        public Orders.OrderLinkedDocumentsViewModel ParentOrderLinkedDocumentsModel
        {
            get => _parentOrderLinkedDocumentsModel?.Target;
            set => _parentOrderLinkedDocumentsModel = new WeakReferenceEx<Orders.OrderLinkedDocumentsViewModel>(value);
        }

        /// <summary>
        /// SearchWarehousesByName replaces this list on the first page of a lookup and appends to
        /// it on later pages.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get { return _warehouses; }
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public WarehouseDto SelectedWarehouse
        {
            get { return _selectedWarehouse; }
            set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
        }

        /// <summary>
        /// PaymentReceived and AttentionNeeded are copied into the filter as they are. ClearFilter
        /// resets both to false.
        /// </summary>
        public bool PaymentReceived
        {
            get { return _paymentReceived; }
            set { _paymentReceived = value; RaisePropertyChanged(() => PaymentReceived); }
        }

        public bool AttentionNeeded
        {
            get { return _attentionNeeded; }
            set { _attentionNeeded = value; RaisePropertyChanged(() => AttentionNeeded); }
        }

        /// <summary>
        /// The barcode goes into the filter as typed. ClearFilter sets it back to null.
        /// </summary>
        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; RaisePropertyChanged(() => Barcode); }
        }

        public string SalesOrderNumber
        {
            get { return _salesOrderNumber; }
            set
            {
                _salesOrderNumber = value;
                RaisePropertyChanged(() => SalesOrderNumber);
            }
        }

        public string ShippingOrderNumber
        {
            get { return _shippingOrderNumber; }
            set { _shippingOrderNumber = value; RaisePropertyChanged(() => ShippingOrderNumber); }
        }

        public DateTime? SaleOrderDate
        {
            get { return _saleOrderDate; }
            set { _saleOrderDate = value; RaisePropertyChanged(() => SaleOrderDate); }
        }

        public DateTime? ShipmentDate
        {
            get { return _shipmentDate; }
            set { _shipmentDate = value; RaisePropertyChanged(() => ShipmentDate); }
        }

        /// <summary>
        /// CustomerName has no setter. ClearFilter writes its backing field directly and raises the
        /// notification itself.
        /// </summary>
        public string CustomerName
        {
            get
            {
                return _customerName;
            }
        }

        /// <summary>
        /// ApplySearchParams sends the amount to the filter as a string through ToString.
        /// InitFilterParams parses it back with decimal.TryParse, and both use the current culture.
        /// </summary>
        public decimal? SalesOrderAmount
        {
            get { return _salesOrderAmount; }
            set { _salesOrderAmount = value; RaisePropertyChanged(() => SalesOrderAmount); }
        }

        /// <summary>
        /// ApplySearchParams sends only the Id of the selected shipping method to the filter.
        /// </summary>
        public NameDto SelectedShippingMethod
        {
            get { return _selectedShippingMethod; }
            set { _selectedShippingMethod = value; RaisePropertyChanged(() => SelectedShippingMethod); }
        }

        /// <summary>
        /// SearchShippingMethodsByName replaces this list on the first page of a lookup and appends
        /// to it on later pages.
        /// </summary>
        public ObservableRangeCollection<NameDto> ShippingMethods
        {
            get { return _shippingMethods; }
            set
            {
                _shippingMethods = value;
                RaisePropertyChanged(() => ShippingMethods);
            }
        }

        public string ShipTo
        {
            get { return _shipTo; }
            set { _shipTo = value; RaisePropertyChanged(() => ShipTo); }
        }

        /// <summary>
        /// SelectedStatus is the bucket tab. InitViewParamsInternal sets it to New when no
        /// SelectedTab view param is given, and FindBySaleOrder changes it only when the value
        /// differs.
        /// </summary>
        public ShipOrderBucket? SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                _selectedStatus = value;
                RaisePropertyChanged(() => SelectedStatus);
            }
        }

        /// <summary>
        /// OnlyHolded is read-only. InitFilterParams sets it to true when the incoming filter
        /// params carry no bucket.
        /// </summary>
        public bool OnlyHolded
        {
            get { return _onlyHolded; }
        }

        public bool ShowAdvantageSearchOption
        {
            get { return _showAdvantageSearchOption; }
        }

        /// <summary>
        /// SearchCustomersByName replaces this list on the first page and appends to it on later
        /// pages.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get { return _customers; }
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        public CustomerShortDto SelectedCustomer
        {
            get { return _selectedCustomer; }
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); }
        }

        public string CustomerPhone
        {
            get { return _customerPhone; }
            set { _customerPhone = value; RaisePropertyChanged(() => CustomerPhone); }
        }

        /// <summary>
        /// InitCounters sets an empty counters object. RefreshCounters replaces it with the result
        /// of LoadCounters for the current Filter.
        /// </summary>
        public ShipOrderCounters Counters
        {
            get { return _counters; }
            set
            {
                _counters = value;
                RaisePropertyChanged(() => Counters);
            }
        }

        /// <summary>
        /// LoadShipOrderTags replaces the whole collection. RefreshTagCounters updates the Counter
        /// of each entry in place.
        /// </summary>
        public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                RaisePropertyChanged(() => Tags);
            }
        }

        /// <summary>
        /// LoadAttentionNeededReasons replaces the whole collection.
        /// RefreshAttentionNeededReasonCounters updates the Counter of each entry in place.
        /// </summary>
        public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons
        {
            get { return _attentionNeededReasons; }
            set
            {
                _attentionNeededReasons = value;
                RaisePropertyChanged(() => AttentionNeededReasons);
            }
        }

        /// <summary>
        /// AttentionNeededOnly and NoAttentionNeededOnly are sent to the filter as separate flags.
        /// ClearFilter sets both to false.
        /// </summary>
        public bool AttentionNeededOnly
        {
            get { return _attentionNeededOnly; }
            set { _attentionNeededOnly = value; RaisePropertyChanged(() => AttentionNeededOnly); }
        }

        public bool NoAttentionNeededOnly
        {
            get { return _noAttentionNeededOnly; }
            set { _noAttentionNeededOnly = value; RaisePropertyChanged(() => NoAttentionNeededOnly); }
        }

        public override string NoItemsMessage
        {
            get { return Dictionary.l_shipOrdersNotFound; }
        }

        /// <summary>
        /// The value is read from and written to the shared UserSettings object instead of a local
        /// field. UserSettings_PropertyChanged also re-raises it after any settings change.
        /// </summary>
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
        }

        public SearchItemViewModel SearchItemViewModel { get; }

        /// <summary>
        /// Brands is filled only when company settings enable brands, and stays null otherwise.
        /// </summary>
        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
        }

        /// <summary>
        /// Categories is filled only when company settings enable categories, and stays null
        /// otherwise.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
        }

        public List<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        public List<NameDescriptionDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        /// <summary>
        /// Unlike brands and categories, payment terms are always loaded in InitializeInternal.
        /// </summary>
        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
        }

        public List<PaymentTermDto> SelectedPaymentTerms
        {
            get => _selectedPaymentTerms;
            set { _selectedPaymentTerms = value; RaisePropertyChanged(() => SelectedPaymentTerms); }
        }

        /// <summary>
        /// UseBrands and UseCategories come from company settings. They decide both which lookups
        /// load and, through ShowBrandColumn and ShowCategoryColumn, whether those columns show.
        /// </summary>
        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }

        /// <summary>
        /// InitPickedStatuses builds this list. The All entry with a null value must stay last,
        /// because ClearFilter selects it with Last().
        /// </summary>
        public List<KeyValuePair<string, object>> PickedStatuses { get; set; }
        private KeyValuePair<string, object> _selectedPickedStatus;

        /// <summary>
        /// The default KeyValuePair has a null Value. Before anything is selected, the cast in
        /// ApplySearchParams therefore gives a null picked status, the same result as the All
        /// entry.
        /// </summary>
        public KeyValuePair<string, object> SelectedPickedStatus
        {
            get => _selectedPickedStatus;
            set { _selectedPickedStatus = value; RaisePropertyChanged(() => SelectedPickedStatus); }
        }

        /// <summary>
        /// LinkedSaleOrderId comes from the LinkedOrderId view param. ApplyLinkedInfoFilterParams
        /// copies it into Filter together with HoldOrder and UnholdOrder.
        /// </summary>
        public long? LinkedSaleOrderId { get; set; }
        public bool ShowCustomerDisplayName { get; set; }
        public string HoldName { get; set; }
        public bool HoldOrder { get; set; }
        public bool UnholdOrder { get; set; }

        /// <summary>
        /// Outside a linked-documents view, the method shows the purchase order panel and hides the
        /// other four, so only one quick view is open.
        /// </summary>
        public void ShowPurchaseOrderQuickView(long purchaseOrderId)
        {
            // Inside an order's linked documents the order's own quick view shows it; this list's panels are not placed there.
            if (ParentOrderLinkedDocumentsModel != null)
            {
                ParentOrderLinkedDocumentsModel.ShowQuickView(BusinessObjectType.PurchaseOrder, purchaseOrderId);
                return;
            }

            PurchaseOrderQuickViewDetailedPanel.Show(purchaseOrderId);
            ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// The method follows the same rule as the purchase order case: inside an order's linked
        /// documents the parent shows the invoice, and otherwise the invoice panel opens and the
        /// other four are hidden.
        /// </summary>
        public void ShowInvoiceQuickView(long invoiceId)
        {
            if (ParentOrderLinkedDocumentsModel != null)
            {
                ParentOrderLinkedDocumentsModel.ShowQuickView(BusinessObjectType.Invoice, invoiceId);
                return;
            }

            InvoiceQuickViewDetailedPanel.Show(invoiceId);
            ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Columns are added in display order, each resolved fresh from the container. Store also
        /// passes a delegate that reads the form builder's Store display name. Brand and Category
        /// pass ShowBrandColumn and ShowCategoryColumn, which return the company settings flags.
        /// </summary>
        protected async override Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Ship Order #", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Hold on Reason", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Sales Order #", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Shipping Address", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Requested Ship Date", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Store", true, null, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Store?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Brand", true, ShowBrandColumn);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Category", true, ShowCategoryColumn);
            columns.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Purchase Order #", true);
            columns.Add(column);

            // The column setup is stored under the key ShipOrders. The last argument is false only
            // in quick view mode.
            return await ColumnSelector.Init(columns, "ShipOrders", ViewMode != ViewMode.QuickView);
        }

        /// <summary>
        /// Company settings are read and picked statuses built before base.InitializeInternal, so
        /// the flags and the PickedStatuses list already exist when it runs. ClearFilter calls
        /// PickedStatuses.Last(), which throws on a null list, so InitPickedStatuses must run
        /// before any clear.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var settings = await _companySettingsProvider.Get();
            UseBrands = settings.CustomerUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = settings.CustomerUseCategories;
            RaisePropertyChanged(() => UseCategories);
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            InitPickedStatuses();

            await base.InitializeInternal();

            // The brand list is requested only when brands are enabled, which avoids a service
            // call on setups that do not use them.
            if (UseBrands)
            {
                _brands = new ObservableCollection<BrandDto>(await _brandService.GetAll());
                RaisePropertyChanged(() => Brands);
            }

            if (UseCategories)
            {
                _categories = new ObservableCollection<NameDescriptionDto>(await _categoryService.GetAllShort(false));
                RaisePropertyChanged(() => Categories);
            }

            // Payment terms are loaded whatever the company settings say, and PaymentTerms then
            // raises its change notification.
            _paymentTerms = new ObservableRangeCollection<PaymentTermDto>(await _paymentTermService.GetAll());
            RaisePropertyChanged(() => PaymentTerms);
            // Tags and reasons are awaited before their counter refresh starts. Each refresh
            // returns early on a null or empty collection, so starting it sooner would show no
            // counts.
            await LoadShipOrderTags();
            await LoadAttentionNeededReasons();
            // The counter refreshes run without being awaited through Forget, so initialization
            // reports success before the counts arrive.
            RefreshTagCounters().Forget();
            RefreshAttentionNeededReasonCounters().Forget();
            // The empty property name subscribes to every UserSettings property.
            // PropertyChangedEventManager is WPF's weak event manager, so the subscription does
            // not hold this view model alive.
            PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

            return true;
        }

        /// <summary>
        /// The method reads navigation params. SelectedTab picks the starting bucket and defaults
        /// to New when absent. ViewMode and LinkedOrderId are taken only when present, so otherwise
        /// their current values stay.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // The backing field is written without a notification, while the view params are being
            // applied.
            _selectedStatus = ViewParams.HasValue<ShipOrderBucket>("SelectedTab") ? ViewParams.Get<ShipOrderBucket>("SelectedTab") : ShipOrderBucket.New;

            if (ViewParams.HasValue<ViewMode>("ViewMode"))
            {
                ViewMode = ViewParams.Get<ViewMode>("ViewMode");
            }

            if (ViewParams.HasValue<long?>("LinkedOrderId"))
            {
                LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
            }
        }

        protected override void InitCounters()
        {
            Counters = new ShipOrderCounters();
        }

        /// <summary>
        /// The base applies its own params first, then every search panel value is copied into
        /// Filter. Id lists skip entries whose Id is null: brands with Ids 3, null and 7 give
        /// BrandIds [3, 7], and a null selection list stays null.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.CustomerId = SelectedCustomer?.Id;
            // The item filter comes from the item search view model's SelectedItem, not from a
            // field of this class.
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;

            Filter.SalesOrderNumber = SalesOrderNumber;
            Filter.ShippingOrderNumber = ShippingOrderNumber;
            Filter.SaleOrderDate = SaleOrderDate;
            Filter.ShipmentDate = ShipmentDate;
            Filter.Bucket = SelectedStatus;
            Filter.SalesOrderAmount = SalesOrderAmount?.ToString();
            Filter.CustomerPhone = CustomerPhone;
            Filter.ShippingMethodId = SelectedShippingMethod?.Id;
            Filter.ShipTo = ShipTo;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.PaymentTermIds = SelectedPaymentTerms?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.ViewAll = ViewAll;
            Filter.AttentionNeeded = AttentionNeeded;
            Filter.PaymentReceived = PaymentReceived;
            Filter.Barcode = Barcode;
            // The boxed Value is cast back to the enum. Picked stays Picked, and the All entry's
            // null becomes a null filter value.
            Filter.PickedStatus = (PickedStatus?)SelectedPickedStatus.Value;
            // Only checked tags count. The extra entry with Id -1 passes through as -1 like any
            // other checked tag.
            Filter.TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id!.Value).ToList();
            // Only checked reasons count, and entries with a null Value or null Id are skipped.
            Filter.AttentionNeededReasonIds = AttentionNeededReasons?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id!.Value).ToList();
            Filter.AttentionNeededOnly = AttentionNeededOnly;
            Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;

        }

        /// <summary>
        /// The method resets every search field through its backing field and raises each
        /// notification, then runs a new search. Multi-selects become empty lists, the picked
        /// status returns to the All entry, and tag and reason checks are cleared in place, so
        /// their counters are kept.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _customerName = default;
            RaisePropertyChanged(() => CustomerName);
            SearchItemViewModel.Clear();
            _salesOrderNumber = default;
            RaisePropertyChanged(() => SalesOrderNumber);
            _shippingOrderNumber = default;
            RaisePropertyChanged(() => ShippingOrderNumber);
            _saleOrderDate = default;
            RaisePropertyChanged(() => SaleOrderDate);
            _shipmentDate = default;
            RaisePropertyChanged(() => ShipmentDate);
            _salesOrderAmount = default;
            RaisePropertyChanged(() => SalesOrderAmount);
            _customerPhone = default;
            RaisePropertyChanged(() => CustomerPhone);
            _selectedShippingMethod = default;
            RaisePropertyChanged(() => SelectedShippingMethod);
            _shipTo = default;
            RaisePropertyChanged(() => ShipTo);
            _selectedCustomer = default;
            RaisePropertyChanged(() => SelectedCustomer);
            _selectedWarehouse = default;
            RaisePropertyChanged(() => SelectedWarehouse);
            _selectedBrands = [];
            RaisePropertyChanged(() => SelectedBrands);
            _selectedCategories = [];
            RaisePropertyChanged(() => SelectedCategories);
            _selectedPaymentTerms = [];
            RaisePropertyChanged(() => SelectedPaymentTerms);
            // Last() depends on the All entry being built last in InitPickedStatuses.
            _selectedPickedStatus = PickedStatuses.Last();
            RaisePropertyChanged(() => SelectedPickedStatus);
            _attentionNeeded = false;
            RaisePropertyChanged(() => AttentionNeeded);
            _paymentReceived = false;
            RaisePropertyChanged(() => PaymentReceived);
            _barcode = default;
            RaisePropertyChanged(() => Barcode);
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // Tags can still be null if a clear runs before LoadShipOrderTags has finished.
            if (Tags != null)
            {
                foreach (var tag in Tags)
                {
                    tag.Selected = false;
                }
            }

            _attentionNeededOnly = false;
            RaisePropertyChanged(() => AttentionNeededOnly);
            _noAttentionNeededOnly = false;
            RaisePropertyChanged(() => NoAttentionNeededOnly);

            // AttentionNeededReasons can still be null if a clear runs before
            // LoadAttentionNeededReasons has finished.
            if (AttentionNeededReasons != null)
            {
                foreach (var reason in AttentionNeededReasons)
                {
                    reason.Selected = false;
                }
            }

            await Search(true);
        }

        /// <summary>
        /// The linked sale order id and the hold and unhold flags go into Filter through this
        /// override, separate from the panel values in ApplySearchParams.
        /// </summary>
        protected override void ApplyLinkedInfoFilterParams()
        {
            Filter.LinkedSaleOrderId = LinkedSaleOrderId;
            Filter.HoldOrder = HoldOrder;
            Filter.UnholdOrder = UnholdOrder;
        }

        /// <summary>
        /// The method restores the search panel from a ShipOrderFilter passed as InputFilterParams.
        /// When that lookup yields null, nothing changes.
        /// </summary>
        protected override void InitFilterParams()
        {
            var parameters = ViewParams.Get<ShipOrderFilter>("InputFilterParams");

            if (parameters != null)
            {

                _selectedStatus = parameters.Bucket;
                RaisePropertyChanged(() => SelectedStatus);

                // The item lookup by id starts without being awaited, so the item may appear in
                // the panel after this method returns.
                SearchItemViewModel.SetItemIdAsync(parameters.ItemId).Forget();

                _salesOrderNumber = parameters.SalesOrderNumber;
                RaisePropertyChanged(() => SalesOrderNumber);
                _shippingOrderNumber = parameters.ShippingOrderNumber;
                RaisePropertyChanged(() => ShippingOrderNumber);
                _saleOrderDate = parameters.SaleOrderDate;
                RaisePropertyChanged(() => SaleOrderDate);
                _shipmentDate = parameters.ShipmentDate;
                RaisePropertyChanged(() => ShipmentDate);
                _shipTo = parameters.ShipTo;
                RaisePropertyChanged(() => ShipTo);

                // An empty or unparsable amount such as "abc" leaves the current amount unchanged
                // and does not clear it.
                if (!string.IsNullOrEmpty(parameters.SalesOrderAmount) && decimal.TryParse(parameters.SalesOrderAmount, out var amount))
                {
                    _salesOrderAmount = amount;
                    RaisePropertyChanged(() => SalesOrderAmount);
                }

                // When the incoming filter has no bucket, the OnlyHolded flag is switched on
                // instead.
                if (!_selectedStatus.HasValue)
                {
                    _onlyHolded = true;
                    RaisePropertyChanged(() => OnlyHolded);
                }

                _selectAll = false;
                RaisePropertyChanged(() => SelectAll);
            }
        }

        /// <summary>
        /// Each row gets a new view model from the container, and its ParentViewModel is set to
        /// this list before Map runs. An empty input gives an empty list.
        /// </summary>
        protected override IEnumerable<ShipOrderListItemViewModel> MapSearchResultToItems(IEnumerable<ShipOrderListItemModel> items)
        {
            var result = new List<ShipOrderListItemViewModel>();

            foreach (var item in items)
            {
                var model = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderListItemViewModel>();
                model.ParentViewModel = this;
                model.Map(item);

                result.Add(model);
            }

            return result;
        }

        protected override async Task RefreshCounters()
        {
            // The bucket counters are awaited. The tag and reason counters below use the same
            // Filter but are not awaited, so this method returns before they finish.
            Counters = await _shipOrderService.LoadCounters(Filter);
            // Refresh tag counters whenever counters are refreshed
            RefreshTagCounters().Forget();
            RefreshAttentionNeededReasonCounters().Forget();
        }

        /// <summary>
        /// The method builds a user task prefilled with the selected ship order's Id and number.
        /// SelectedModel must be set, because its members are read without a null check.
        /// </summary>
        protected override void AddUserTask()
        {
            var parameters = new UserTaskModel
            {
                EntityType = UserTaskEntityType.ShippingOrders,
                TaskEntity = new NameDto
                {
                    Id = SelectedModel.Id,
                    Name = SelectedModel.ShipOrderNumber
                }
            };

            // Id is set to null and InputModel holds the task. Both must be in ViewParams before
            // ShowUserTaskEdit navigates.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = parameters;
            _navigationExplorer.ShowUserTaskEdit();
        }

        /// <summary>
        /// Editing opens the selected ship order as a transaction, without being awaited.
        /// SelectedModel must be set.
        /// </summary>
        protected override void ShowEditDialog()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, SelectedModel.Id).Forget();
        }

        /// <summary>
        /// The handler runs for every UserSettings property change, not only ViewAll. Each change
        /// raises ViewAll and starts a reload without awaiting it.
        /// </summary>
        private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => ViewAll);
            RefreshData().Forget();
        }

        /// <summary>
        /// Display names for the two real statuses come from the enum's display attribute. The
        /// literal All entry carries null and has to stay last for ClearFilter.
        /// </summary>
        private void InitPickedStatuses()
        {
            PickedStatuses = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(AttributeHelper.GetDisplayName<PickedStatus>(PickedStatus.Picked), PickedStatus.Picked),
                new KeyValuePair<string, object>(AttributeHelper.GetDisplayName<PickedStatus>(PickedStatus.NotPicked), PickedStatus.NotPicked),
                new KeyValuePair<string, object>("All", null)
            };
        }

        /// <summary>
        /// When LoadList is false, the incoming filter replaces Filter and its sale order number is
        /// shown. In both cases the rows are cleared, and the bucket is set only when it differs
        /// from the current one.
        /// </summary>
        private void FindBySaleOrder(ShipOrderFilter filter)
        {
            if (!filter.LoadList)
            {
                Filter = filter;
                SalesOrderNumber = filter.SalesOrderNumber;
            }

            Items?.Clear();

            if (SelectedStatus != filter.Bucket)
            {
                SelectedStatus = filter.Bucket;
            }
        }

        private bool ShowBrandColumn()
        {
            return UseBrands;
        }

        private bool ShowCategoryColumn()
        {
            return UseCategories;
        }

        /// <summary>
        /// The window argument is not read; only checked rows in Items decide the result.
        /// </summary>
        private bool CanPrintReport(BaseChildControl window)
        {
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Skip equal to 0 marks the first page, so the list is replaced; later pages are appended.
        /// The method returns whether this page had rows, so a page with 0 results returns false.
        /// </summary>
        private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
        {
            var result = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
            }
            else
            {
                Warehouses.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// The method opens the sale order panel and hides the other four. It does not check
        /// ParentOrderLinkedDocumentsModel the way the purchase order and invoice methods do.
        /// </summary>
        private void ShowSaleOrderQuickView(long saleOrderId)
        {
            SaleOrderQuickViewDetailedPanel.Show(saleOrderId);
            ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Without a current row or a customer id, the method returns and no panel changes.
        /// Otherwise the customer panel opens and the other four are hidden.
        /// </summary>
        private void ShowCustomerQuickView()
        {
            if (SelectedModel?.CustomerId == null)
            {
                return;
            }

            CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId);
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// A null response counts as no tags, and inactive tags are dropped. The entry with Id -1
        /// is always appended last, so Tags holds at least that one entry after this runs.
        /// </summary>
        private async Task LoadShipOrderTags()
        {
            var tags = await _documentTagService.GetAll(BusinessObjectType.ShipOrder);

            var items = (tags ?? new List<DocumentTagDto>())
                .Where(t => !t.Inactive)
                .Select(t => new SelectableViewModel<DocumentTagDto>
                {
                    Value = t,
                    IsNotNeedRefresh = true
                })
                .ToList();

            // The caption of the extra no-tag entry comes from form builder settings for ship
            // orders.
            var noTagFilterName = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.ShipOrder);

            items.Add(new SelectableViewModel<DocumentTagDto>
            {
                Value = new DocumentTagDto
                {
                    Id = -1,
                    Name = noTagFilterName,
                    BusinessObjectType = BusinessObjectType.ShipOrder
                },
                IsNotNeedRefresh = true
            });

            Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(items);
        }

        /// <summary>
        /// All reasons for ship orders are requested in one page, from Skip 0 with Take
        /// int.MaxValue. A null response gives an empty collection rather than null.
        /// </summary>
        private async Task LoadAttentionNeededReasons()
        {
            var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                BusinessObjectType = BusinessObjectType.ShipOrder,
                Skip = 0,
                Take = int.MaxValue
            });
            AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(
                (reasons ?? new List<AttentionNeededReasonListItemDto>())
                .Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
                {
                    Value = r,
                    IsNotNeedRefresh = true
                })
            );
        }

        /// <summary>
        /// Each tag's Counter is the Count of the response entry with the same Id. A tag missing
        /// from the response gets 0: with counts only for tags 5 and -1, a third tag shows 0. A
        /// null response leaves the previous counts as they were.
        /// </summary>
        public async Task RefreshTagCounters()
        {
            // A null or empty Tags skips the service call entirely.
            if (Tags == null || Tags.Count == 0)
            {
                return;
            }

            var counters = await _shipOrderService.LoadTagCounters(Filter);
            if (counters == null)
            {
                return;
            }

            foreach (var tag in Tags)
            {
                var counter = counters.FirstOrDefault(c => c.Id == tag.Value?.Id);
                tag.Counter = counter?.Count ?? 0;
            }
        }

        /// <summary>
        /// This works like RefreshTagCounters but matches reasons by Id. Missing reasons get 0, and
        /// a null response keeps the current counts.
        /// </summary>
        public async Task RefreshAttentionNeededReasonCounters()
        {
            if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
            {
                return;
            }

            var counters = await _shipOrderService.LoadAttentionNeededReasonCounters(Filter);
            if (counters == null)
            {
                return;
            }

            foreach (var reason in AttentionNeededReasons)
            {
                var counter = counters.FirstOrDefault(c => c.Id == reason.Value?.Id);
                reason.Counter = counter?.Count ?? 0;
            }
        }

        /// <summary>
        /// Items must be non-null. Then any checked row, or a current row, enables bulk tagging.
        /// </summary>
        private bool CanBulkAssignTag()
        {
            return Items != null && (Items.Any(x => x.Selected) || SelectedModel != null);
        }

        /// <summary>
        /// Rows without an Id are dropped before assignment. A null list, an empty list, or a list
        /// whose rows all lack ids returns without calling AssignTagToIds.
        /// </summary>
        private async Task AssignTagInternal(IList<ShipOrderListItemModel> shipOrders)
        {
            if (shipOrders == null || shipOrders.Count == 0)
            {
                return;
            }

            var ids = shipOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            // The number is passed only for a single id. It is taken from the row that has the id.
            string singleEntityNumber = ids.Count == 1 ? shipOrders.First(x => x.Id.HasValue).ShipOrderNumber : null;
            await AssignTagToIds(ids, singleEntityNumber);
        }

        /// <summary>
        /// The lookup passes ShowCustomerDisplayName into the search. Skip equal to 0 replaces
        /// Customers and later pages append; the method returns whether this page had rows.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var result = await _customerService.SearchCustomersByName(filter, true, null, null, ShowCustomerDisplayName, false, false, false, null);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            }
            else
            {
                Customers.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// The whole paging filter is forwarded, so each page returns its own results.
        /// </summary>
        private async Task<bool> SearchShippingMethodsByName(SearchFilterModel filter)
        {
            // The result is turned into an array, so the service result is enumerated once for
            // both the collection and Any.
            var result = (await _shippingMethodService.Search(filter)).ToArray();

            if (filter.Skip == 0)
            {
                ShippingMethods = new ObservableRangeCollection<NameDto>(result);
            }
            else
            {
                ShippingMethods.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// A null id returns without reloading. Any other value starts a full reload without
        /// awaiting it.
        /// </summary>
        protected void UpdateShipOrder(long? id)
        {
            if (!id.HasValue)
            {
                return;
            }

            RefreshData().Forget();
        }

        private async Task AddLandedCost()
        {
            // The method uses one selected ship order and returns when none is selected.
            var selected = SelectedModels.FirstOrDefaultWrapper();
            if (selected == null)
            {
                return;
            }

            // The items must be placed in ViewParams before navigating, because the landed cost
            // screen reads InputParameter.
            ViewParams["InputParameter"] = new OMS.Models.Shared.LandedCost.LandedCostInputParameter
            {
                Entities = (await _shipOrderItemService.GetItemsShortInfo(selected.Id!.Value, ItemTypeSet.SalesInvoice)).ToList()
            };
            _navigationExplorer.ShowLandedCost();
        }

        /// <summary>
        /// The method asks for a reason, applies the lock, reports the outcome, and reloads the
        /// list only on success. applyToAll chooses RelatedShippingOrders over ShippingOrder, and
        /// the dialog label follows the same choice.
        /// </summary>
        private async Task LockShippingList(bool applyToAll)
        {
            var selected = SelectedModels.FirstOrDefaultWrapper();
            if (selected == null)
            {
                return;
            }

            var lockType = applyToAll ? OrderLockType.RelatedShippingOrders : OrderLockType.ShippingOrder;
            var reason = await PromptOrderLockReason(lockType == OrderLockType.ShippingOrder ? "Lock Shipping List" : "Lock shipping list (related)");
            // Null means the dialog was cancelled. An empty reason string is not null and still
            // goes on to ApplyOrderLock.
            if (reason == null)
            {
                return;
            }

            var result = await _orderLockService.ApplyOrderLock(selected.Id!.Value, lockType, reason);

            // On failure the service's error detail is shown, or a generic action error when that
            // detail is null, and the list is not reloaded.
            if (!result.Result)
            {
                ShowOrderLockMessage(result.ErrorDetail ?? Restrictions.l_actionError, MessageType.Error);
                return;
            }

            // On success the service's detail is shown, or a generic success text when that detail
            // is null, then the list reload is awaited.
            ShowOrderLockMessage(result.SuccessDetail ?? Dictionary.l_success, MessageType.Info);
            await RefreshData();
        }

        /// <summary>
        /// The dialog settings go into ViewParams InputParameter before the dialog opens: a reason
        /// is required and can be at most 500 characters. The action label is used as both the
        /// title and the button text.
        /// </summary>
        private async Task<string> PromptOrderLockReason(string actionLabel)
        {
            ViewParams["InputParameter"] = new OMS.ViewModels.Dialogs.Models.ActionReasonDialogInitModel
            {
                ReasonMaxLength = 500,
                IsReasonIsRequired = true
            };

            var dialogControl = new DialogControl<CloseParameter<string>>(typeof(UserControls.ActionReasonDialogControl));
            var model = await dialogControl.ShowDialog(new OMS.Domain.Models.ActionReasonInitModel
            {
                Title = actionLabel,
                ButtonName = actionLabel
            });

            // A missing result or a cancel returns null. A confirmed dialog with no value returns
            // an empty string, so callers can tell a cancel from a blank reason.
            if (model == null || model.IsCancel)
            {
                return null;
            }

            return model.Value ?? string.Empty;
        }

        /// <summary>
        /// A message dialog is resolved from the container for each message and shown with the
        /// given type.
        /// </summary>
        private void ShowOrderLockMessage(string message, MessageType type)
        {
            DependencyLocatorBase.DependencyContainer.Resolve<MessageDialog>().Show(message, type);
        }
    }
}
