/*
 * Backs a filterable list of quote requests. The user edits filter fields here, and
 * ApplySearchParams copies them into the shared Filter before the base list class searches through
 * QuoteRequestService. MapSearchResultToItems then wraps each returned DTO in a row view model.
 * InitializeInternal has to run first: it builds the order-status choices, initialises the detail
 * panels and subscribes to their Saved events, seeds the sales rep and shipment range from the
 * current user and company settings, and loads the SCAC dictionary info that every row receives.
 * Closing and billing work on the checked rows, or on the selected row when none are checked, and
 * a save in the close or edit panel reloads the list. DestroyInternal removes those subscriptions
 * and destroys every panel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.QuoteRequest.List;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.QuoteRequest;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.QuoteRequest.DetailedPanels;
using OMS.ViewModels.QuoteRequest.DetailedPanels.Models;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.QuoteRequest.List
{
    /// <summary>
    /// ViewModel представления списка запросов на котировку.
    /// </summary>
    public partial class QuoteRequestListViewModel : ListViewModel<QuoteRequestListItemDto, QuoteRequestFilter, QuoteRequestListItemViewModel>,
        IListViewModelWithStatuses
    {
        #region Fields

        /// <summary>
        /// Used for the list search, the bucket counters and bill creation.
        /// </summary>
        private readonly QuoteRequestService _service;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CustomerService _customerService;
        /// <summary>
        /// Holds the per-bucket counts, replaced on every RefreshCounters call.
        /// </summary>
        private QuoteRequestCountersDto _counter;
        /// <summary>
        /// Held weakly, so ParentViewModel returns null once the parent has been collected instead
        /// of keeping it alive.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        /// <summary>
        /// Recomputed by CheckSelectAll and reset to false by ClearFilter; there is no public
        /// setter.
        /// </summary>
        private bool _selectAll;
        private DateRange _dateRange;
        private string _requestNumber;
        private string _sourceOrderNumber;
        private string _billNumber;
        private string _pickupNumber;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _customer;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private readonly VendorService _vendorService;
        private VendorListDto _vendor;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private readonly CustomerTypeService _customerTypeService;
        private CustomerTypeDto _customerType;
        private string _city;
        private string _address;
        private string _state;
        private string _zip;
        private DateRange _shipmentDateRange;
        /// <summary>
        /// Chooses the bucket sent to the server and decides whether the bill columns are visible;
        /// every other filter field is ignored by ApplyLinkedInfoFilterParams except this and the
        /// linked order id.
        /// </summary>
        private QuoteRequestBucket _bucket;
        private decimal? _weightFrom;
        private decimal? _weightTo;
        private DynamicDictionaryItemDto _scacNumber;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// One view model for every SaleOrderStatus except Unknown; AvailableOrderStatuses exposes
        /// a fixed subset of these same instances.
        /// </summary>
        private IList<StatusViewModel> _allStatuses;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        /// <summary>
        /// Starts as the current user's own rep when that user has the SalesRep role; ClearFilter
        /// restores it to DefaultSalesRep rather than to null.
        /// </summary>
        private SalesRepresentativeDto _selectedSalesRep;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly MessageDialog _messageDialog;
        private readonly QuoteRequestReportService _quoteRequestReportService;
        private readonly DialogHelper _dialogHelper;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly SecurityManager _securityManager;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private UnitOfMeasureDto _weightUnitOfMeasure;
        /// <summary>
        /// Filled page by page by SearchSCACNumbersByName; the first page replaces the collection
        /// and later pages are appended.
        /// </summary>
        private ObservableRangeCollection<DynamicDictionaryItemDto> _scacNumbers;
        /// <summary>
        /// Loaded once in InitializeInternal and passed to every row created by
        /// MapSearchResultToItems.
        /// </summary>
        private DynamicDictionaryInfoDto _scacNumberInfo;

        #endregion

        #region .ctor

        /// <summary>
        /// Only stores the injected services and panels; panel initialisation and event
        /// subscription wait until InitializeInternal, and teardown happens in DestroyInternal.
        /// </summary>
        public QuoteRequestListViewModel(ViewParams viewParams,
            QuoteRequestService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            NavigationExplorer navigationExplorer,
            CloseQuoteRequestsDetailedPanelViewModel closeQuoteRequestsDetailedPanelViewModel,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewDetailedPanel,
            CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanel,
            CustomerService customerService,
            VendorService vendorService,
            CustomerTypeService customerTypeService,
            ColumnSelectorViewModel columnSelector,
            CompanySettingsProvider companySettingsProvider,
            DynamicDictionaryService dynamicDictionaryService,
            EditQuoteRequestDetailedPanelViewModel editQuoteRequestDetailedPanelViewModel,
            MessageDialog messageDialog,
            QuoteRequestReportService quoteRequestReportService,
            DialogHelper dialogHelper,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            ICheckAdminVerificationManager checkAdminVerificationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            // The service is kept here in addition to being passed to the base class, because
            // counters and bill creation call it directly.
            _service = service;
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;

            // Runs before base initialisation has copied anything into the fields, so
            // RequestNumber is still null here and the bucket always starts as Open;
            // InitViewParamsInternal later overwrites it from InputFilterParams.
            if (String.IsNullOrEmpty(RequestNumber))
            {
                _bucket = QuoteRequestBucket.Open;
            }
            else
            {
                _bucket = QuoteRequestBucket.All;
            }
            // The panels are kept as properties so that DestroyInternal can destroy them and set
            // them to null.
            CloseQuoteRequestsDetailedPanel = closeQuoteRequestsDetailedPanelViewModel;
            _customerService = customerService;
            _vendorService = vendorService;
            _customerTypeService = customerTypeService;
            ColumnSelector = columnSelector;
            _companySettingsProvider = companySettingsProvider;
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewDetailedPanel;
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanel;
            _dynamicDictionaryService = dynamicDictionaryService;
            EditQuoteRequestsDetailedPanel = editQuoteRequestDetailedPanelViewModel;
            _messageDialog = messageDialog;
            _quoteRequestReportService = quoteRequestReportService;
            _dialogHelper = dialogHelper;
            _salesRepService = salesRepService;
            _securityManager = securityManager;
            _checkAdminVerificationManager = checkAdminVerificationManager;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Команда открытия транзакции
        /// </summary>
        public DelegateCommand OpenTransactionCommand
        {
            // Takes a NameDto parameter (a type plus an id) and hands it to the transaction
            // navigation helper without waiting for the result.
            get { return GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction, null); }
        }

        /// <summary>
        /// Opens the sale order or customer credit quick view for the selected row's source order.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand
        {
            get { return GetCommand<DelegateCommand>(() => ShowQuickViewCommand, ShowQuickView, null); }
        }

        /// <summary>
        /// Opens the customer quick view for the selected row's customer.
        /// </summary>
        public DelegateCommand ShowCustomerQuickViewCommand
        {
            get { return GetCommand<DelegateCommand>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView, null); }
        }

        /// <summary>
        /// Команда создания счета
        /// </summary>
        public SimpleAsyncDelegateCommand CreateBillCommand
        {
            // Can execute only while HasSelectedItems is true; CheckSelectAll raises
            // CanExecuteChanged so the command state follows the check boxes.
            get { return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CreateBillCommand, CreateBill, HasSelectedItems); }
        }

        /// <summary>
        /// Команда экспорта в Excel
        /// </summary>
        public DelegateCommand ExportExcelCommand
        {
            // Exports using the last applied Filter and the currently visible columns.
            get { return GetCommand<DelegateCommand>(() => ExportExcelCommand, ExportExcel, null); }
        }

        /// <summary>
        /// Команда с фильтром
        /// </summary>
        public SimpleAsyncDelegateCommand SearchCommand
        {
            get { return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SearchCommand, Search, null); }
        }

        /// <summary>
        /// Команда закрытия запросов
        /// </summary>
        public DelegateCommand CloseRequestsCommand
        {
            // Shares HasSelectedItems with CreateBillCommand, so it is disabled when the list is
            // empty or nothing is checked or selected.
            get { return GetCommand<DelegateCommand>(() => CloseRequestsCommand, CloseRequests, HasSelectedItems); }
        }

        /// <summary>
        /// Команда редактирования
        /// </summary>
        public DelegateCommand EditQuoteRequestCommand
        {
            // Takes the row to edit as its parameter instead of reading SelectedModel.
            get { return GetCommand<DelegateCommand, QuoteRequestListItemViewModel>(() => EditQuoteRequestCommand, EditQuoteRequest, null); }
        }

        /// <summary>
        /// Each lookup search command below returns true when its page contained items, letting the
        /// caller know whether more pages may follow.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName, null); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName, null); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName, null); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName, null); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSalesRepByNameCommand, SearchSalesRepByName, null); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// ViewModel родительского экрана
        /// </summary>
        public BaseViewModel ParentViewModel
        {
            // A null field (never set) and a collected target both give null.
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<BaseViewModel>(value); }
        }

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        public CloseQuoteRequestsDetailedPanelViewModel CloseQuoteRequestsDetailedPanel { get; private set; }

        public EditQuoteRequestDetailedPanelViewModel EditQuoteRequestsDetailedPanel { get; private set; }

        /// <summary>
        /// Признак выбрать все
        /// </summary>
        public bool SelectAll { get { return _selectAll; } }

        /// <summary>
        /// Список клиентов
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

        /// <summary>
        /// Set from the company's package weight unit in InitializeInternal; WeightFrom and
        /// WeightTo are read in this unit.
        /// </summary>
        public UnitOfMeasureDto WeightUnitOfMeasure
        {
            get { return _weightUnitOfMeasure; }
            set
            {
                _weightUnitOfMeasure = value;
                RaisePropertyChanged(() => WeightUnitOfMeasure);
            }
        }

        public CustomerShortDto Customer
        {
            get { return _customer; }
            set
            {
                _customer = value;
                RaisePropertyChanged(() => Customer);
            }
        }

        public VendorListDto Vendor
        {
            get { return _vendor; }
            set
            {
                _vendor = value;
                RaisePropertyChanged(() => Vendor);
            }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get { return _vendors; }
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get { return _customerTypes; }
            set
            {
                _customerTypes = value;
                RaisePropertyChanged(() => CustomerTypes);
            }
        }

        public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
        {
            get { return _salesReps; }
            set
            {
                _salesReps = value;
                RaisePropertyChanged(() => SalesReps);
            }
        }

        public SalesRepresentativeDto SelectedSalesRep
        {
            get { return _selectedSalesRep; }
            set
            {
                _selectedSalesRep = value;
                RaisePropertyChanged(() => SelectedSalesRep);
            }
        }

        /// <summary>
        /// Set only for SalesRep users; for anyone else it stays null, so ClearFilter then clears
        /// the rep filter as well.
        /// </summary>
        public SalesRepresentativeDto DefaultSalesRep { get; set; }

        public CustomerTypeDto CustomerType
        {
            get { return _customerType; }
            set
            {
                _customerType = value;
                RaisePropertyChanged(() => CustomerType);
            }
        }

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                RaisePropertyChanged(() => Address);
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                _city = value;
                RaisePropertyChanged(() => City);
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        public string Zip
        {
            get { return _zip; }
            set
            {
                _zip = value;
                RaisePropertyChanged(() => Zip);
            }
        }

        /// <summary>
        /// Request date range; a null range sends null for both bounds.
        /// </summary>
        public DateRange DateRange
        {
            get { return _dateRange; }
            set
            {
                _dateRange = value;
                RaisePropertyChanged(() => DateRange);
            }
        }

        /// <summary>
        /// Ship date range; InitializeInternal may preset only its EndDate, leaving the start open.
        /// </summary>
        public DateRange ShipmentRange
        {
            get { return _shipmentDateRange; }
            set
            {
                _shipmentDateRange = value;
                RaisePropertyChanged(() => ShipmentRange);
            }
        }

        public decimal? WeightFrom
        {
            get { return _weightFrom; }
            set
            {
                _weightFrom = value;
                RaisePropertyChanged(() => WeightFrom);
            }
        }

        public decimal? WeightTo
        {
            get { return _weightTo; }
            set
            {
                _weightTo = value;
                RaisePropertyChanged(() => WeightTo);
            }
        }

        /// <summary>
        /// The constructor checks this before base initialisation has filled it;
        /// InitViewParamsInternal later writes the field directly from InputFilterParams.
        /// </summary>
        public string RequestNumber
        {
            get { return _requestNumber; }
            set
            {
                _requestNumber = value;
                RaisePropertyChanged(() => RequestNumber);
            }
        }

        public string SourceOrderNumber
        {
            get { return _sourceOrderNumber; }
            set
            {
                _sourceOrderNumber = value;
                RaisePropertyChanged(() => SourceOrderNumber);
            }
        }

        public string BillNumber
        {
            get { return _billNumber; }
            set
            {
                _billNumber = value;
                RaisePropertyChanged(() => BillNumber);
            }
        }

        public string PickupNumber
        {
            get { return _pickupNumber; }
            set
            {
                _pickupNumber = value;
                RaisePropertyChanged(() => PickupNumber);
            }
        }

        public ObservableRangeCollection<DynamicDictionaryItemDto> SCACNumbers
        {
            get { return _scacNumbers; }
            set
            {
                _scacNumbers = value;
                RaisePropertyChanged(() => SCACNumbers);
            }
        }

        public DynamicDictionaryItemDto SCACNumber
        {
            get { return _scacNumber; }
            set
            {
                _scacNumber = value;
                RaisePropertyChanged(() => SCACNumber);
            }
        }

        /// <summary>
        /// Количества для бакетов
        /// </summary>
        public QuoteRequestCountersDto Counter
        {
            get { return _counter; }
            set
            {
                _counter = value;
                RaisePropertyChanged(() => Counter);
            }
        }

        /// <summary>
        /// Read from the LinkedOrderId view parameter and sent as BaseSaleOrderId, which limits the
        /// list to requests of one sale order.
        /// </summary>
        public long? LinkedSaleOrderId { get; set; }

        public QuoteRequestBucket Bucket
        {
            get { return _bucket; }
            set
            {
                _bucket = value;
                RaisePropertyChanged(() => Bucket);
            }
        }

        /// <summary>
        /// Dictionary metadata for SCAC numbers, found by type among the infos returned by
        /// LoadDictionaryInfo; it is null if none of them match.
        /// </summary>
        public DynamicDictionaryInfoDto SCACNumberInfo
        {
            get { return _scacNumberInfo; }
            set
            {
                _scacNumberInfo = value;
                RaisePropertyChanged(() => SCACNumberInfo);
            }
        }

        /// <summary>
        /// Bound to the order-status filter; it holds instances taken from _allStatuses, so
        /// selecting one here selects that same object.
        /// </summary>
        public ObservableRangeCollection<StatusViewModel> AvailableOrderStatuses { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Has an empty body and changes nothing.
        /// </summary>
        public void CheckSelection()
        {
        }

        /// <summary>
        /// Builds one status view model per enum value except Unknown. IsNotNeedRefresh is set on
        /// each, and then the visible subset is chosen.
        /// </summary>
        private void InitStatuses()
        {
            _allStatuses = new List<StatusViewModel>();

            var allStatuses = Enum.GetValues(typeof(SaleOrderStatus)).Cast<SaleOrderStatus>()
                .Where(x => x != SaleOrderStatus.Unknown).ToList();

            foreach (var saleOrderStatus in allStatuses)
            {
                // ParentViewModel links every status back to this list.
                _allStatuses.Add(new StatusViewModel<SaleOrderStatus>
                {
                    ParentViewModel = this,
                    IsNotNeedRefresh = true,
                    Value = saleOrderStatus
                });
            }

            // Must come after _allStatuses is filled, because the subset is looked up from it.
            InitAvailableStatuses();
        }

        /// <summary>
        /// Resets every status to unselected, then exposes seven statuses in a fixed order, from
        /// New through QuoteAccepted.
        /// </summary>
        private void InitAvailableStatuses()
        {
            foreach (var allStatus in _allStatuses)
            {
                allStatus.SetSelection(false);
            }

            var availableStatuses = new List<SaleOrderStatus>
            {
                SaleOrderStatus.New,
                SaleOrderStatus.Confirmed,
                SaleOrderStatus.ReadyToFulfill,
                SaleOrderStatus.OnHold,
                SaleOrderStatus.InProcess,
                SaleOrderStatus.Quoted,
                SaleOrderStatus.QuoteAccepted
            }
                .Select(saleOrderStatus => _allStatuses.First(x =>
                    x is StatusViewModel<SaleOrderStatus> typed && typed.Value == saleOrderStatus)).ToList();

            // Reusing the existing collection keeps the same instance for anything already bound
            // to it; the property is assigned only on the first call.
            if (AvailableOrderStatuses != null)
            {
                AvailableOrderStatuses.Clear();
                AvailableOrderStatuses.AddRange(availableStatuses);
            }
            else
            {
                AvailableOrderStatuses = new ObservableRangeCollection<StatusViewModel>(availableStatuses);
            }
        }

        /// <summary>
        /// Turns the selected status view models back into enum values; an empty list means no
        /// status restriction is sent.
        /// </summary>
        private IList<SaleOrderStatus> GetSelectedStatuses()
        {
            var statuses = new List<SaleOrderStatus>();

            // Before InitStatuses runs there are no choices, so an empty list is returned instead
            // of throwing.
            if (AvailableOrderStatuses == null)
            {
                return statuses;
            }

            var selectedStatuses = AvailableOrderStatuses.Where(x => x.Selected);

            foreach (var status in selectedStatuses)
            {
                // Entries that are not the generic SaleOrderStatus form are skipped.
                if (status is StatusViewModel<SaleOrderStatus> typedStatus)
                {
                    statuses.Add(typedStatus.Value);
                }
            }

            return statuses;
        }

        /// <summary>
        /// Проверяет выделение
        /// </summary>
        public void CheckSelectAll()
        {
            // All is true on an empty sequence, so with no rows SelectAll becomes true; with three
            // rows and one unchecked it becomes false.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Lets CreateBillCommand and CloseRequestsCommand re-query HasSelectedItems after a
            // check box changes.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Устанавливает текущий бакет
        /// </summary>
        public void SetBucket(QuoteRequestBucket bucket)
        {
            // Does the same as the Bucket setter: the field changes and one property-changed
            // notification is raised.
            _bucket = bucket;
            RaisePropertyChanged(() => Bucket);
        }

        /// <summary>
        /// Runs the base refresh first and then refreshes the column selector, so the selector is
        /// refreshed after the new data and the current Bucket are in place.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await base.RefreshDataInternal(externalRefresh);
            ColumnSelector?.Refresh();
        }

        /// <summary>
        /// Builds the column list for the picker, then lets ColumnSelector initialise it under the
        /// key QuoteRequests.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // Resolves a fresh item view model for each column; the optional condition is passed
            // to Map with each column.
            void AddColumn(string name, Func<bool> condition = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, condition, null);
                columns.Add(column);
            }

            AddColumn("Request #");
            AddColumn("Customer Type");
            AddColumn("Customer Name");
            AddColumn("Date");
            AddColumn("Order #");
            AddColumn("Total Qty");
            AddColumn("Order Freight Amount");
            // The condition is evaluated against the current Bucket, so with Bucket set to Open
            // these two bill columns are controlled by a false condition.
            AddColumn("Bill #", () => Bucket != QuoteRequestBucket.Open);
            AddColumn("Bill Amount", () => Bucket != QuoteRequestBucket.Open);
            AddColumn("Urgent");
            AddColumn("Status");
            AddColumn("Order Status");
            AddColumn("Shipping Date");
            AddColumn("Carrier Name");
            AddColumn("Address");
            AddColumn("City");
            AddColumn("State");
            AddColumn("Zip");
            AddColumn("Order Pallets");
            AddColumn("Order Weight");
            AddColumn("SCAC #");
            AddColumn("Brands");
            AddColumn("Ship Order #");
            AddColumn("Tracking #");
            AddColumn("Pickup #");
            // The third argument is true in every view mode except Lookup.
            return await ColumnSelector.Init(columns, "QuoteRequests", ViewMode != ViewMode.Lookup);
        }

        /// <summary>
        /// Opens the row under SelectedModel in the edit panel, through the same guard used by the
        /// edit command.
        /// </summary>
        protected override void EditModel()
        {
            EditQuoteRequestInternal(SelectedModel);
        }

        /// <summary>
        /// The order matters: statuses are built before the panels, the handlers are attached
        /// before any save can fire, and defaults are set before the base initialisation runs last.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            InitStatuses();
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            
            // Lets an open edit panel follow the selection; removed again in DestroyInternal.
            SelectedModelChanged += OnSelectedModelChanged;

            await CloseQuoteRequestsDetailedPanel.Initialize();
            CloseQuoteRequestsDetailedPanel.Saved += CloseQuoteRequestsDetailedPanel_Saved;

            await EditQuoteRequestsDetailedPanel.Initialize();
            EditQuoteRequestsDetailedPanel.Saved += EditQuoteRequestsDetailedPanel_Saved;

            // A SalesRep user sees their own requests by default, and that rep is also kept as the
            // value ClearFilter restores.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.SalesRep))
            {
                SelectedSalesRep = _securityManager.CurrentSalesRep;
                DefaultSalesRep = _securityManager.CurrentSalesRep;
            }

            var settings = await _companySettingsProvider.Get();
            WeightUnitOfMeasure = settings.PackageWeightUnitOfMeasure;

            // With a setting of 3 and today being the 10th, EndDate becomes the 13th, and
            // StartDate stays unset, so there is no lower bound.
            if (settings.HowManyNextShippingDaysShowOnQuoteRequestsByDefault != null)
            {
                ShipmentRange = new DateRange
                {
                    EndDate = DateTime.Today.AddDays(settings.HowManyNextShippingDaysShowOnQuoteRequestsByDefault.Value)
                };
            }

            // Only the SCAC dictionary is requested; its info is matched by type because a
            // collection comes back.
            var dynamicDictionaries = await _dynamicDictionaryService.LoadDictionaryInfo(
                new[] { DynamicDictionaryType.ScacNumber });
            SCACNumberInfo = dynamicDictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.ScacNumber);

            // Returns the base result, so initialisation succeeds or fails according to the base
            // class.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Reads the navigation parameters after the base class has processed its own.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            // The id is read only when the parameter carries a value, so LinkedSaleOrderId
            // otherwise keeps its previous value.
            if (ViewParams.HasValue<long?>("LinkedOrderId"))
            {
                LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
            }

            if (ViewParams.HasValue<QuoteRequestFilter>("InputFilterParams"))
            {
                var filterParams = ViewParams.Get<QuoteRequestFilter>("InputFilterParams");

                // The fields are written directly and notifications raised one by one; a null
                // filter leaves all four numbers and the bucket unchanged.
                if (filterParams != null)
                {
                    _requestNumber = filterParams.RequestNumber;
                    RaisePropertyChanged(() => RequestNumber);

                    _billNumber = filterParams.BillNumber;
                    RaisePropertyChanged(() => BillNumber);

                    _pickupNumber = filterParams.PickupNumber;
                    RaisePropertyChanged(() => PickupNumber);

                    _sourceOrderNumber = filterParams.SourceOrderNumber;
                    RaisePropertyChanged(() => SourceOrderNumber);

                    // Unlike the fields above, this goes through the property, which raises Bucket
                    // itself before the explicit notification that follows.
                    Bucket = filterParams.Bucket;
                    RaisePropertyChanged(() => Bucket);
                }
            }
        }

        /// <summary>
        /// Applies only the linked order and the bucket, leaving the other fields of Filter as they
        /// are.
        /// </summary>
        protected override void ApplyLinkedInfoFilterParams()
        {
            Filter.BaseSaleOrderId = LinkedSaleOrderId;
            Filter.Bucket = Bucket;
        }

        /// <summary>
        /// Copies every filter field from this view model into Filter, after the base class has
        /// applied its own parameters.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // ViewAll is forced on for every search from this screen.
            Filter.ViewAll = true;

            // Null-conditional access turns a cleared range into null bounds, which is how an
            // empty range is sent.
            Filter.RequestDateFrom = DateRange?.StartDate;
            Filter.RequestDateTo = DateRange?.EndDate;
            Filter.RequestNumber = RequestNumber;
            Filter.BillNumber = BillNumber;
            Filter.PickupNumber = PickupNumber;
            Filter.SourceOrderNumber = SourceOrderNumber;
            Filter.BaseSaleOrderId = LinkedSaleOrderId;

            Filter.AddressLine = Address;
            Filter.City = City;
            Filter.State = State;
            Filter.Zip = Zip;
            // An unselected customer, type, vendor, SCAC number or sales rep sends a null id,
            // meaning no restriction on that field.
            Filter.CustomerId = Customer?.Id;
            Filter.CustomerTypeId = CustomerType?.Id;
            Filter.VendorId = Vendor?.Id;
            Filter.ShipmentDateFrom = ShipmentRange?.StartDate;
            Filter.ShipmentDateTo = ShipmentRange?.EndDate;
            Filter.Bucket = Bucket;
            Filter.WeightFrom = WeightFrom;
            Filter.WeightTo = WeightTo;
            Filter.SCACNumberId = SCACNumber?.Id;
            // An empty list is sent when no status is selected or the statuses are not built yet.
            Filter.OrderStatuses = GetSelectedStatuses();
            Filter.SalesRepId = SelectedSalesRep?.Id;
        }

        /// <summary>
        /// Resets every filter input and reloads the data; Bucket and LinkedSaleOrderId are left as
        /// they are.
        /// </summary>
        protected override async Task ClearFilter()
        {
            DateRange = null;
            RequestNumber = null;
            SourceOrderNumber = null;
            BillNumber = null;
            PickupNumber = null;
            Address = null;
            City = null;
            State = null;
            Zip = null;
            Customer = null;
            CustomerType = null;
            Vendor = null;
            ShipmentRange = null;
            WeightFrom = null;
            WeightTo = null;
            SCACNumber = null;
            // Goes back to the default rep, not to null, so a SalesRep user stays limited to their
            // own requests after clearing.
            SelectedSalesRep = DefaultSalesRep;

            // Deselects the statuses but keeps the same seven choices in the list.
            AvailableOrderStatuses?.ForEach(x => x.SetSelection(false));

            _selectAll = false;
            this.RaisePropertyChanged(() => SelectAll);

            // Reloads the data once, after all fields are reset, rather than once per field.
            await RefreshData();
        }

        /// <summary>
        /// Counters are fetched with the current Filter, so they follow the last applied search
        /// parameters.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            Counter = await _service.LoadCounter(Filter);
        }

        /// <summary>
        /// Detaches this view model's handlers and destroys each panel, then hands off to the base
        /// class last.
        /// </summary>
        protected override void DestroyInternal()
        {
            SelectedModelChanged -= OnSelectedModelChanged;

            // Each panel is checked for null because this method sets it to null, so a second call
            // skips the panels already destroyed.
            if (CloseQuoteRequestsDetailedPanel != null)
            {
                CloseQuoteRequestsDetailedPanel.Destroy();
                CloseQuoteRequestsDetailedPanel.Saved -= CloseQuoteRequestsDetailedPanel_Saved;
                CloseQuoteRequestsDetailedPanel = null;
            }
            
            if (EditQuoteRequestsDetailedPanel != null)
            {
                EditQuoteRequestsDetailedPanel.Destroy();
                EditQuoteRequestsDetailedPanel.Saved -= EditQuoteRequestsDetailedPanel_Saved;
                EditQuoteRequestsDetailedPanel = null;
            }
            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }
            if (CustomerQuickViewDetailedPanel != null)
            {
                CustomerQuickViewDetailedPanel.Destroy();
                CustomerQuickViewDetailedPanel = null;
            }
            if (CustomerCreditQuickViewDetailedPanel != null)
            {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }
            base.DestroyInternal();
        }

        #endregion

        #region Overrides of ListViewModel<QuoteRequestListItemDto,QuoteRequestFilter,QuoteRequestListItemViewModel>

        /// <summary>
        /// This is an iterator, so rows are created lazily as the result is enumerated, and each
        /// row reads SCACNumberInfo and ViewMode at that moment.
        /// </summary>
        protected override IEnumerable<QuoteRequestListItemViewModel> MapSearchResultToItems(
            IEnumerable<QuoteRequestListItemDto> items)
        {
            foreach (var item in items)
            {
                // Each row is a fresh instance from the container, linked back to this list
                // through ParentViewModel.
                var viewModel = DependencyLocatorBase.Resolve<QuoteRequestListItemViewModel>();
                viewModel.Model = item;
                viewModel.ParentViewModel = this;
                viewModel.SCACNumberInfo = SCACNumberInfo;
                // Editing is allowed only in the default view mode and only for Open requests.
                viewModel.CanEdit = ViewMode == ViewMode.Default &&
                                    item.Bucket == QuoteRequestBucket.Open;
                yield return viewModel;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// While the edit panel is open, changing the selection loads the newly selected request
        /// into it. A row without an id is ignored by EditQuoteRequestInternal.
        /// </summary>
        private void OnSelectedModelChanged(object sender, EventArgs e)
        {
            if (EditQuoteRequestsDetailedPanel.IsVisiblePanel)
            {
                EditQuoteRequestInternal(SelectedModel);
            }
        }

        /// <summary>
        /// Any save in the close panel reloads the list without waiting for the reload to finish.
        /// </summary>
        private void CloseQuoteRequestsDetailedPanel_Saved(object sender, EventArgs e)
        {
            RefreshData().Forget();
        }

        /// <summary>
        /// Same as above, for saves from the edit panel.
        /// </summary>
        private void EditQuoteRequestsDetailedPanel_Saved(object sender, EventArgs e)
        {
            RefreshData().Forget();
        }

        /// <summary>
        /// Fire-and-forget: navigation errors are not awaited here.
        /// </summary>
        private void OpenTransaction(NameDto model)
        {
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id).Forget();
        }

        /// <summary>
        /// Loads one page of customers for the lookup. The first page replaces the collection and
        /// later pages are appended. For example, Skip 0 with 20 hits gives a new collection of 20,
        /// and Skip 20 with no hits leaves it unchanged and returns false.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // The second argument to SearchCustomersByName is passed as true.
            var items = await _customerService.SearchCustomersByName(filter, true);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            }
            else
            {
                Customers.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Same paging rules as the customer search, using only the name part of the lookup filter.
        /// </summary>
        private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
        {
            // Materialised with ToArray so that Any and the collection constructor do not
            // enumerate the search result twice.
            var items = (await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()))).ToArray();

            if (filter.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(items);
            }
            else
            {
                CustomerTypes.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// An async void command handler: the caller does not await it, and a cancelled dialog
        /// (null result) does nothing.
        /// </summary>
        private async void ExportExcel()
        {
            // Suggests a file name with today's date in year-month-day form.
            var saveFileDialog = _dialogHelper.ShowExcelFileDialog($"Quote requests {DateTime.Now:yyyy-MM-dd}");

            if (saveFileDialog != null)
            {
                // The wait state is cleared when the export ends, including when it throws.
                Wait(true);
                try
                {
                    // The report uses the last applied Filter, not unapplied edits in the form,
                    // together with the columns the picker currently shows.
                    var report = await _quoteRequestReportService.BuildExcelReport(new OMS.Models.Shared.QuoteRequest.QuoteRequestExcelReportContract { Filter = Filter, VisibleColumns = ColumnSelector.BuildColumns() });
                    // The stream is disposed asynchronously when the try block ends, after the
                    // copy.
                    await using var fileStream = File.Create(saveFileDialog.FileName);
                    await report.CopyToAsync(fileStream);
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        /// <summary>
        /// Bills the checked rows, or the selected row when none are checked, then opens the bill
        /// dialog with the result.
        /// </summary>
        private async Task CreateBill()
        {
            var selectedModels = Items.Where(x => x.Selected).ToList();
            if (selectedModels.Count == 0 && SelectedModel != null)
            {
                selectedModels.Add(SelectedModel);
            }

            Wait(true);
            // Rows without an id are dropped from the request, so only saved requests are billed.
            var model = await _service.CreateBill(selectedModels.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList());

            // When the service returns null, no dialog opens and the list is not refreshed.
            if (model != null)
            {
                // The dialog receives the model through ViewParams; Id is cleared so the dialog
                // works from BillModelParam.
                ViewParams["Id"] = null;
                ViewParams["BillModelParam"] = model;
                _navigationExplorer.ShowBillDialog();
                // The list is reloaded after the dialog call returns.
                await RefreshData();
            }

            Wait(false);
        }

        /// <summary>
        /// Открывает панель закрытия выбранных запросов
        /// </summary>
        private void CloseRequests()
        {
            var selectedItems = Items.Where(x => x.Selected).ToList();

            // When no rows are checked, the selected row is used; with neither, the panel is shown
            // with an empty list.
            if (selectedItems.Count == 0 && SelectedModel != null)
            {
                selectedItems.Add(SelectedModel);
            }

            CloseQuoteRequestsDetailedPanel.Show(new CloseQuoteRequestDetailedPanelModel
            {
                QuoteRequests = selectedItems.Select(x => x.Model).ToList(),
            });
        }

        /// <summary>
        /// Ignored while the edit panel is already open; in that case OnSelectedModelChanged keeps
        /// the panel in step with the selection.
        /// </summary>
        private void EditQuoteRequest(QuoteRequestListItemViewModel item)
        {
            if (!EditQuoteRequestsDetailedPanel.IsVisiblePanel)
            {
                EditQuoteRequestInternal(item);
            }
        }

        /// <summary>
        /// False for a null or empty list; otherwise true when at least one row is checked or a row
        /// is selected.
        /// </summary>
        private bool HasSelectedItems()
        {
            if (Items == null || Items.Count == 0)
            {
                return false;
            }
            return Items.Count(x => x.Selected) > 0 || SelectedModel != null;
        }

        /// <summary>
        /// Requires a selected row with a source order id. Shows the quick view matching the source
        /// order's type and hides the other one.
        /// </summary>
        private void ShowQuickView()
        {
            if (SelectedModel?.SourceOrder?.Id == null)
                return;

            // The source order type decides the panel: a SaleOrder source opens the sale order
            // view, and a CustomerCredit source opens the credit view.
            if (SelectedModel.SourceOrder.BusinessObjectType == BusinessObjectType.SaleOrder)
            {
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                SaleOrderQuickViewDetailedPanel.Show(SelectedModel?.SourceOrder?.Id);
            }

            if (SelectedModel.SourceOrder.BusinessObjectType == BusinessObjectType.CustomerCredit)
            {
                SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                CustomerCreditQuickViewDetailedPanel.Show(SelectedModel?.SourceOrder?.Id);
            }

            // The customer quick view is hidden in every case that passes the guard, even when the
            // source type matches neither branch.
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Opens the customer quick view for the selected row and hides the two order panels, so
        /// only one quick view is visible at a time.
        /// </summary>
        private void ShowCustomerQuickView()
        {
            if (SelectedModel?.CustomerId == null)
                return;

            CustomerQuickViewDetailedPanel.Show(SelectedModel?.CustomerId);
            CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        }
        
        /// <summary>
        /// Searches only active vendors, using the name part of the lookup filter; paging follows
        /// the same replace-or-append rules.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var filterVendor = VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active, null, null, false, false);

            var items = await _vendorService.SearchVendors(filterVendor);

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(items);
            }
            else
            {
                Vendors.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Passes Search, Skip and Take straight into a SCAC dictionary filter, so paging is done
        /// by the server.
        /// </summary>
        private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            var items = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.ScacNumber,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                SCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(items);
            }
            else
            {
                SCACNumbers.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Same replace-or-append paging; the second argument to Search is passed as false.
        /// </summary>
        private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
        {
            var items = (await _salesRepService.Search(filter.GetNameFilter(), false)).ToArray();

            if (filter.Skip == 0)
            {
                SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(items);
            }
            else
            {
                SalesReps.AddRange(items);
            }

            return items.Any();
        }

        #endregion

        /// <summary>
        /// Shared by EditModel, the edit command and the selection handler, so the id guard below
        /// applies to all three.
        /// </summary>
        private void EditQuoteRequestInternal(QuoteRequestListItemViewModel item)
        {
            // A row without a saved request has nothing to edit.
            if (item?.Model?.Id == null)
            {
                return;
            }

            // The panel receives only the request id.
            EditQuoteRequestsDetailedPanel.Show(item.Model.Id.Value);
        }
    }
}
