/*
 * Runs the invoice list screen. It holds every filter value the user can set, turns those values
 * into an InvoiceFilter or a ConsignmentFilter, and passes the filter to an invoice list or
 * consignment list view model resolved from DependencyLocator. InitializeInternal loads company
 * settings and option lists (sales reps, brands, categories, payment terms, tags, attention
 * reasons), applies role-based defaults and reads the starting tab or customer from ViewParams. It
 * then runs the first Search. After that, changing SelectedTab, clearing the filter or calling
 * RefreshData ends in Search, which rebuilds the filter from the current property values. The
 * status checkboxes in AllTypes share the _allTypesSelected flag with CheckSelection, ClearFilter
 * and BuildInvoiceFilter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using NLog;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Helpers;
using OMS.Helpers.Security;
using OMS.Locators;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Models;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.User;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.Shared.Common.Enums;
using OMS.Resources;

namespace OMS.ViewModels.Invoice.List
{
    /// <summary>
    /// Filter state lives in notifying properties backed by the private fields further down. The
    /// injected services are used to load option lists, counters and search results. Two child
    /// panels and two list view models do the display work.
    /// </summary>
    public class InvoicesViewModel : BaseViewModel, IListViewModelWithStatuses
    {
        /// <summary>
        /// Services and helpers come in through the constructor and are readonly, so they are never
        /// replaced after construction.
        /// </summary>
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly InvoiceService _invoiceService;
        private readonly CustomerService _customerService;
        private readonly ConsignmentService _consignmentService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly PaymentTermService _paymentTermService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly SecurityManager _securityManager;
        private readonly ISalesRepFilterRestrictionHelper _salesRepFilterRestrictionHelper;
        private readonly UserService _userService;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        /// <summary>
        /// Stays null until LoadInvoiceTags runs, and that happens only when the company settings
        /// enable invoice tags. Every reader of Tags in this class checks for null first.
        /// </summary>
        private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
        /// <summary>
        /// Filled by LoadAttentionNeededReasons under the same settings switch as Tags, so it can
        /// also be null. Readers check for null before use.
        /// </summary>
        private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
        /// <summary>
        /// Sent to the filter as two independent flags beside the selected reason ids. ClearFilter
        /// writes both backing fields to false and raises the notifications itself.
        /// </summary>
        private bool _attentionNeededOnly;
        private bool _noAttentionNeededOnly;

        #region Commands
        /// <summary>
        /// Each search command wraps one of the private paged lookups at the bottom of the class.
        /// Those lookups replace their option list when Skip is 0 and append to it on later pages.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand { get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName); } }
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand { get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses); } }

        public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSalesRepByNameCommand, SearchSalesRepByName);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypeByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerTypeByNameCommand, SearchCustomerTypeName);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);
            }
        }

        /// <summary>
        /// Applies the sales-rep restriction resolved for the current user. When the restriction
        /// covers the alternate rep, the selection is replaced with whatever the restriction
        /// enforces out of AltSalesReps. AltSalesReps must already be loaded, which is why
        /// InitializeInternal calls this right after filling it and ClearFilter calls it after
        /// emptying the selection.
        /// </summary>
        private void ApplySalesRepRestrictions()
        {
            var restriction = _salesRepFilterRestrictionHelper.Resolve(_securityManager);
            if (restriction.RestrictAltSalesRep)
            {
                // A new collection is built instead of editing the old one, so the
                // SelectedAltSalesReps setter raises its change notification.
                SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(
                    restriction.EnforcedAltSelection(AltSalesReps));
            }

            // Assigned whether or not a forced selection was applied. When the restriction no
            // longer applies, the alternate-rep filter control becomes editable again.
            CanChangeAltSalesRepFilter = restriction.CanChangeAltSalesRep;
        }
        /// <summary>
        /// Resets every filter to its default and starts a new search with the loader shown.
        /// </summary>
        public DelegateCommand ClearFilterCommand { get { return GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter); } }
        #endregion

        #region Properties
        /// <summary>
        /// The status checkboxes (InReview, Open, Archived) shown for the All tab, built by
        /// InitAllTypes. BuildInvoiceFilter reads them, so they must exist before any filter is
        /// built.
        /// </summary>
        public IList<StatusViewModel<InvoiceType>> AllTypes
        {
            get { return _allTypes; }
            set { _allTypes = value; RaisePropertyChanged(() => AllTypes); }
        }
        
        /// <summary>
        /// Both panels are initialized at the start of InitializeInternal, then destroyed and set
        /// to null in DestroyInternal.
        /// </summary>
        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }
        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Resolved from DependencyLocator the first time Search runs on an invoice tab and reused
        /// after that. Search hands it the current tab and a freshly built filter every time.
        /// </summary>
        public InvoiceListViewModel Invoices
        {
            get { return _invoices; }
            set { _invoices = value; RaisePropertyChanged(() => Invoices); }
        }

        /// <summary>
        /// Assigned in InitializeInternal. Search also resolves it when it is still null, and
        /// ClearFilter relies on it being set.
        /// </summary>
        public ConsignmentListViewModel ConsignmentList
        {
            get { return _consignmentList; }
            set { _consignmentList = value; RaisePropertyChanged(() => ConsignmentList); }
        }

        /// <summary>
        /// False only for the Consignments tab. Search uses it to choose between the invoice list
        /// and the consignment list.
        /// </summary>
        public bool IsInvoices
        {
            get { return _isInvoices; }
            set { _isInvoices = value; RaisePropertyChanged(() => IsInvoices); }
        }


        /// <summary>
        /// The item picked here supplies ItemId to both the invoice and the consignment filter.
        /// ClearFilter clears it through its own Clear method.
        /// </summary>
        public SearchItemViewModel SearchItemViewModel { get; }

        public string SalesOrderNumber
        {
            get { return _salesOrderNumber; }
            set { _salesOrderNumber = value; RaisePropertyChanged(() => SalesOrderNumber); }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; RaisePropertyChanged(() => Location); }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get { return _warehouses; }
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public WarehouseDto SelectedWarehouse
        {
            get { return _selectedWarehouse; }
            set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
        }

        public string InvoiceNumber
        {
            get { return _invoiceNumber; }
            set { _invoiceNumber = value; RaisePropertyChanged(() => InvoiceNumber); }
        }

        /// <summary>
        /// For each date range property, a null or empty range leaves both bounds of the matching
        /// filter field null. Otherwise StartDate and EndDate are copied across as they are.
        /// </summary>
        public DateRange InvoiceCreateDateRange
        {
            get { return _invoiceCreateDateRange; }
            set { _invoiceCreateDateRange = value; RaisePropertyChanged(() => InvoiceCreateDateRange); }
        }

        public DateRange RequestedShipDateRange
        {
            get { return _requestedShipDateRange; }
            set { _requestedShipDateRange = value; RaisePropertyChanged(() => RequestedShipDateRange); }
        }

        public DateRange ShippedDateRange
        {
            get { return _shippedDateRange; }
            set { _shippedDateRange = value; RaisePropertyChanged(() => ShippedDateRange); }
        }

        public DateRange InvoiceDateRange
        {
            get { return _invoiceDateRange; }
            set { _invoiceDateRange = value; RaisePropertyChanged(() => InvoiceDateRange); }
        }
        public DateRange SalesOrderDateRange
        {
            get { return _salesOrderDateRange; }
            set { _salesOrderDateRange = value; RaisePropertyChanged(() => SalesOrderDateRange); }
        }
        /// <summary>
        /// Every assignment through this setter triggers a full search with the loader shown.
        /// InitializeInternal and RefreshDataInternal write _selectedTab directly and raise the
        /// notification themselves, so no search starts before the view is ready.
        /// </summary>
        public InvoiceTabType SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                _selectedTab = value;
                RaisePropertyChanged(() => SelectedTab);
                // Consignments switches to the consignment list. Every other tab, All included,
                // keeps the invoice list.
                IsInvoices = value != InvoiceTabType.Consignments;
                // The search is started but not awaited, so the setter returns while the search is
                // still running.
                RefreshData(true);
            }
        }
        
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get { return _customers; }
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }
        
        public CustomerShortDto SelectedCustomer
        {
            get { return _selectedCustomer; }
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); }
        }

        /// <summary>
        /// AgeFrom and AgeTo go into the filter exactly as entered. ClearFilter sets both back to
        /// null.
        /// </summary>
        public int? AgeFrom
        {
            get { return _ageFrom; }
            set { _ageFrom = value; RaisePropertyChanged(() => AgeFrom); }
        }
        public int? AgeTo
        {
            get { return _ageTo; }
            set { _ageTo = value; RaisePropertyChanged(() => AgeTo); }
        }
        public string CustomerPhone
        {
            get { return _customerPhone; }
            set { _customerPhone = value; RaisePropertyChanged(() => CustomerPhone); }
        }

        public string CustomerPoNumber
        {
            get { return _customerPoNumber; }
            set { _customerPoNumber = value; RaisePropertyChanged(() => CustomerPoNumber); }
        }

        

        public ObservableCollection<BrandDto> Brands
        {
            get { return _brands; }
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get { return _categories; }
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        /// <summary>
        /// The filter gets only the brands whose Id has a value. Brands without an Id drop out
        /// silently.
        /// </summary>
        public List<BrandDto> SelectedBrands
        {
            get { return _selectedBrands; }
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        public List<NameDescriptionDto> SelectedCategories
        {
            get { return _selectedCategories; }
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        public List<PaymentTermDto> SelectedPaymentTerms
        {
            get { return _selectedPaymentTerms; }
            set { _selectedPaymentTerms = value; RaisePropertyChanged(() => SelectedPaymentTerms); }
        }

        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get { return _paymentTerms; }
            set { _paymentTerms = value; RaisePropertyChanged(() => PaymentTerms); }
        }

        /// <summary>
        /// Handed to InvoiceFilter.SaleOrderStatues as this same list object, not a copy.
        /// ClearFilter replaces it with an empty list.
        /// </summary>
        public List<SaleOrderStatus> SelectedSaleOrderStatuses
        {
            get { return _selectedSaleOrderStatuses; }
            set { _selectedSaleOrderStatuses = value; RaisePropertyChanged(() => SelectedSaleOrderStatuses); }
        }
        /// <summary>
        /// The status options offered for selection. InitializeInternal fills them with a fixed set
        /// of eight statuses.
        /// </summary>
        public ObservableRangeCollection<SaleOrderStatus> SaleOrderStatuses
        {
            get { return _saleOrderStatuses; }
            set { _saleOrderStatuses = value; RaisePropertyChanged(() => SaleOrderStatuses); }
        }

        public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
        {
            get { return _salesReps; }
            set { _salesReps = value; RaisePropertyChanged(() => SalesReps); }
        }
        /// <summary>
        /// The full list returned by GetAllDtoWithNoRep. ApplySalesRepRestrictions uses it as the
        /// source for any enforced alternate-rep selection.
        /// </summary>
        public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps
        {
            get { return _altSalesReps; }
            set { _altSalesReps = value; RaisePropertyChanged(() => AltSalesReps); }
        }
        /// <summary>
        /// Only entries with an Id reach AltSalesRepIds in the invoice filter.
        /// </summary>
        public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps
        {
            get { return _selectedAltSalesReps; }
            set { _selectedAltSalesReps = value; RaisePropertyChanged(() => SelectedAltSalesReps); }
        }
        /// <summary>
        /// Starts true through its field initializer, so the control stays editable until
        /// ApplySalesRepRestrictions decides otherwise.
        /// </summary>
        public bool CanChangeAltSalesRepFilter
        {
            get { return _canChangeAltSalesRepFilter; }
            set { _canChangeAltSalesRepFilter = value; RaisePropertyChanged(() => CanChangeAltSalesRepFilter); }
        }
        /// <summary>
        /// Preset to the current sales rep for CentralSalesman users. ClearFilter clears it only
        /// for RegularUser, so for other roles any preset survives a reset.
        /// </summary>
        public SalesRepresentativeDto SelectedSalesRep
        {
            get { return _selectedSalesRep; }
            set { _selectedSalesRep = value; RaisePropertyChanged(() => SelectedSalesRep); }
        }


        /// <summary>
        /// ShowEmailed and ShowNotEmailed are sent as two separate flags. The filter is not stopped
        /// from having both set at once.
        /// </summary>
        public bool ShowEmailed
        {
            get { return _showEmailed; }
            set { _showEmailed = value; RaisePropertyChanged(() => ShowEmailed); }
        }
        
        public bool ShowNotEmailed
        {
            get { return _showNotEmailed; }
            set { _showNotEmailed = value; RaisePropertyChanged(() => ShowNotEmailed); }
        }

        /// <summary>
        /// Each entry pairs a DocumentTagDto with a Selected flag and a Counter. Selected entries
        /// with a non-null Id become TagIds, the Id -1 entry added by LoadInvoiceTags included.
        /// </summary>
        public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags
        {
            get { return _tags; }
            set { _tags = value; RaisePropertyChanged(() => Tags); }
        }

        public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons
        {
            get { return _attentionNeededReasons; }
            set { _attentionNeededReasons = value; RaisePropertyChanged(() => AttentionNeededReasons); }
        }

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

        public bool ShowOnlyAdvanceBillingInvoices
        {
            get { return _showOnlyAdvanceBillingInvoices; }
            set { _showOnlyAdvanceBillingInvoices = value; RaisePropertyChanged(() => ShowOnlyAdvanceBillingInvoices); }
        }

        /// <summary>
        /// Copied straight into InvoiceFilter.ChargeCC. ClearFilter resets it to false.
        /// </summary>
        public bool ChargeCC
        {
            get { return _chargeCc; }
            set { _chargeCc = value; RaisePropertyChanged(() => ChargeCC); }
        }

        /// <summary>
        /// Defaults to true for users without the MiscUser role, both at startup and after
        /// ClearFilter.
        /// </summary>
        public bool ExcludeChannels
        {
            get { return _excludeChannels; }
            set { _excludeChannels = value; RaisePropertyChanged(() => ExcludeChannels); }
        }

        public bool ShowOnlyPaid
        {
            get { return _showOnlyPaid; }
            set { _showOnlyPaid = value; RaisePropertyChanged(() => ShowOnlyPaid); }
        }

        /// <summary>
        /// These auto-properties raise no change notification themselves, so InitializeInternal
        /// raises one after assigning each of them from the company settings.
        /// </summary>
        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }
        public bool UseConsignments { get; set; }

        /// <summary>
        /// Set to an empty InvoiceCounters during initialization and replaced by RefreshCounters.
        /// </summary>
        public InvoiceCounters Counters
        {
            get { return _counters; }
            set { _counters = value; RaisePropertyChanged(() => Counters); }
        }

        /// <summary>
        /// Total returned by the consignment service for the current consignment filter.
        /// </summary>
        public long ConsigmentsCount
        {
            get { return _consigmentsCount; }
            set { _consigmentsCount = value; RaisePropertyChanged(() => ConsigmentsCount); }
        }

        /// <summary>
        /// True when at least one status checkbox is ticked, and false while AllTypes is still
        /// null. CheckSelection and InitAllTypes raise its notification because it has no setter.
        /// </summary>
        public bool CanUnselectAll
        {
            get
            {
                return AllTypes?.Any(x => x.Selected) ?? false;
            }
        }

        /// <summary>
        /// Read-only view of _allTypesSelected. The code that changes the flag raises this
        /// notification by hand.
        /// </summary>
        public bool AllStatusesSelected
        {
            get { return _allTypesSelected; }
        }

        /// <summary>
        /// Candidates for the created-by filter, loaded page by page through SearchUsersByName.
        /// </summary>
        public ObservableRangeCollection<UserModel> Users
        {
            get { return _users; }
            set { _users = value; RaisePropertyChanged(() => Users); }
        }

        /// <summary>
        /// Its Id becomes CreatedBy in the filter. For users with the InvoicesAll role it starts as
        /// the current user.
        /// </summary>
        public UserModel SelectedUser
        {
            get { return _selectedUser; }
            set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); }
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get { return _customerTypes; }
            set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
        }

        /// <summary>
        /// Starts as the default filter customer type from the customer type service. ClearFilter
        /// sets it to null rather than back to that default.
        /// </summary>
        public CustomerTypeDto FilterCustomerType
        {
            get { return _filterCustomerType; }
            set { _filterCustomerType = value; RaisePropertyChanged(() => FilterCustomerType); }
        }
        
        /// <summary>
        /// Passed to customer loading and customer search so both return names in the same form.
        /// </summary>
        public bool ShowCustomerDisplayName { get; set; }

        public bool OnlyDropShip
        {
            get { return _onlyDropShip; }
            set { _onlyDropShip = value; RaisePropertyChanged(() => OnlyDropShip); }
        }

        public bool OnlyZeroRate
        {
            get { return _onlyZeroRate; }
            set { _onlyZeroRate = value; RaisePropertyChanged(() => OnlyZeroRate); }
        }
        #endregion

        /// <summary>
        /// Set from company settings as the inverse of ShowWarehouseTypeStoreInStoreDropdown.
        /// SearchWarehouses passes it on.
        /// </summary>
        protected bool ExcludeWarehouseTypeStores { get; set; }


        #region Fields
        private bool _isInvoices;

        private long _consigmentsCount;

        private string _invoiceNumber;
        

        private DateRange _invoiceCreateDateRange;
        private DateRange _requestedShipDateRange;
        private DateRange _shippedDateRange;
        private DateRange _invoiceDateRange;
        private DateRange _salesOrderDateRange;

        private string _salesOrderNumber;
        private string _location;

        /// <summary>
        /// Also written directly by InitializeInternal and RefreshDataInternal, which skips the
        /// setter's IsInvoices update and search. Those methods set IsInvoices themselves.
        /// </summary>
        private InvoiceTabType _selectedTab;
        private bool _showNotEmailed;

        private int? _ageFrom;
        private int? _ageTo;

        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private List<NameDescriptionDto> _selectedCategories;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private List<PaymentTermDto> _selectedPaymentTerms;
        private List<BrandDto> _selectedBrands;
        private ObservableCollection<BrandDto> _brands;
        /// <summary>
        /// The created-by user that ClearFilter restores. It is only loaded for InvoicesAll users,
        /// so for others the reset leaves SelectedUser null.
        /// </summary>
        private UserModel _defaultUser;
        private UserModel _selectedUser;
        private ObservableRangeCollection<UserModel> _users;
        private CustomerShortDto _selectedCustomer;
        private string _customerPhone;
        /// <summary>
        /// True when the status checkboxes were all ticked or all unticked at the last
        /// CheckSelection. BuildInvoiceFilter treats true as "no status restriction".
        /// </summary>
        private bool _allTypesSelected;
        private IList<StatusViewModel<InvoiceType>> _allTypes;
        private InvoiceCounters _counters;
        private InvoiceListViewModel _invoices;
        private ConsignmentListViewModel _consignmentList;
        private bool _excludeChannels;
        private bool _showOnlyPaid;
        private string _customerPoNumber;
        private List<SaleOrderStatus> _selectedSaleOrderStatuses;
        private ObservableRangeCollection<SaleOrderStatus> _saleOrderStatuses;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        private SalesRepresentativeDto _selectedSalesRep;
        private bool _showEmailed;
        private bool _showOnlyAdvanceBillingInvoices;
        private bool _chargeCc;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private CustomerTypeDto _filterCustomerType;
        private bool _onlyDropShip;
        private ObservableRangeCollection<SalesRepresentativeDto> _altSalesReps;
        private ObservableRangeCollection<SalesRepresentativeDto> _selectedAltSalesReps;
        /// <summary>
        /// Defaults to true, so the alternate-rep filter is editable before any restriction is
        /// resolved.
        /// </summary>
        private bool _canChangeAltSalesRepFilter = true;
        private bool _onlyZeroRate;
        #endregion
        #region .ctor
        // ReSharper disable once TooManyDependencies
        public InvoicesViewModel(NavigationManager navigationManager, CustomerService customerService, InvoiceService invoiceService, ViewParams viewParams, ConsignmentService consignmentService, Messenger messenger, SearchItemViewModel searchItemViewModel, BrandService brandService, CategoryService categoryService, CompanySettingsProvider companySettingsProvider, WarehouseService warehouseService, SalesRepresentativeService salesRepService, PaymentTermService paymentTermService,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel, CustomerTypeService customerTypeService, ISalesRepFilterRestrictionHelper salesRepFilterRestrictionHelper, SecurityManager securityManager, UserService userService, DocumentTagService documentTagService, AttentionNeededReasonService attentionNeededReasonService, IFormBuilderSettingsManager formBuilderSettingsManager)
            : base(navigationManager, messenger, viewParams)
        {
            // The constructor only stores dependencies and wires the item search. All loading is
            // left to InitializeInternal.
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _customerService = customerService;
            _invoiceService = invoiceService;
            _consignmentService = consignmentService;
            _brandService = brandService;
            _categoryService = categoryService;
            _companySettingsProvider = companySettingsProvider;
            _warehouseService = warehouseService;
            _salesRepService = salesRepService;
            _paymentTermService = paymentTermService;
            SearchItemViewModel = searchItemViewModel;
            // The item search keeps a reference back to this view model. DestroyInternal sets that
            // reference to null.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            _customerTypeService = customerTypeService;
            _securityManager = securityManager;
            _salesRepFilterRestrictionHelper = salesRepFilterRestrictionHelper;
            _userService = userService;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
        }
        #endregion
        
        /// <summary>
        /// Builds the invoice query from the current property values, using a new InvoiceFilter on
        /// every call. Customer, warehouse, user, sales rep and customer type become ids through
        /// null-conditional access, so an empty selection gives a null id. List filters keep only
        /// entries that have an Id. Tags and reasons contribute only ticked entries. Search,
        /// RefreshCounters and both counter refresh methods each call this separately.
        /// </summary>
        public InvoiceFilter BuildInvoiceFilter()
        {
            var filter = new InvoiceFilter
            {
                CustomerId = SelectedCustomer?.Id,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                WarehouseId = SelectedWarehouse?.Id,
                CustomerPhone = CustomerPhone,
                InvoiceNumber = InvoiceNumber,
                CustomerPoNumber = CustomerPoNumber,
                SaleOrderNumber = SalesOrderNumber,
                Location = Location,
                ItemId = SearchItemViewModel.SelectedItem?.Id,
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                PaymentTermIds = SelectedPaymentTerms?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                ShowEmailed = ShowEmailed,
                ChargeCC = ChargeCC,
                ShowNotEmailed = ShowNotEmailed,
                SalesRepId = SelectedSalesRep?.Id,
                ExcludeChannels = ExcludeChannels,
                ShowOnlyPaid = ShowOnlyPaid,
                ShowOnlyAdvanceBillingInvoices = ShowOnlyAdvanceBillingInvoices,
                SaleOrderStatues = SelectedSaleOrderStatuses,
                CreatedBy = SelectedUser?.Id,
                CustomerTypeId = FilterCustomerType?.Id,
                OnlyDropShip = OnlyDropShip,
                OnlyZeroRate = OnlyZeroRate,
                TagIds = Tags?
                    .Where(x => x.Selected && x.Value?.Id != null)
                    .Select(x => x.Value!.Id!.Value)
                    .ToList(),
                AttentionNeededReasonIds = AttentionNeededReasons?
                    .Where(x => x.Selected && x.Value?.Id != null)
                    .Select(x => x.Value!.Id!.Value)
                    .ToList(),
                AttentionNeededOnly = AttentionNeededOnly,
                NoAttentionNeededOnly = NoAttentionNeededOnly
            };

            // Example: a sales order range from the 1st to the 15th copies both dates. A null
            // range or an IsEmpty range sets both SalesOrderDateFrom and SalesOrderDateTo to null.
            // The same pattern repeats for the four date ranges below.
            if (SalesOrderDateRange != null && !SalesOrderDateRange.IsEmpty)
            {
                filter.SalesOrderDateFrom = SalesOrderDateRange.StartDate;
                filter.SalesOrderDateTo = SalesOrderDateRange.EndDate;
            }
            else
            {
                filter.SalesOrderDateFrom = filter.SalesOrderDateTo = null;
            }
            

            if (InvoiceDateRange != null && !InvoiceDateRange.IsEmpty)
            {
                filter.InvoiceDateFrom = InvoiceDateRange.StartDate;
                filter.InvoiceDateTo = InvoiceDateRange.EndDate;
            }
            else
            {
                filter.InvoiceDateFrom = filter.InvoiceDateTo = null; 
            }

            if (RequestedShipDateRange != null && !RequestedShipDateRange.IsEmpty)
            {
                filter.RequestedShipDateFrom = RequestedShipDateRange.StartDate;
                filter.RequestedShipDateTo = RequestedShipDateRange.EndDate;
            }
            else
            {
                filter.RequestedShipDateFrom = filter.RequestedShipDateTo = null;
            }

            if (ShippedDateRange != null && !ShippedDateRange.IsEmpty)
            {
                filter.ShippedDateFrom = ShippedDateRange.StartDate;
                filter.ShippedDateTo = ShippedDateRange.EndDate;
            }
            else
            {
                filter.ShippedDateFrom = filter.ShippedDateTo = null;
            }

            if (InvoiceCreateDateRange != null && !InvoiceCreateDateRange.IsEmpty)
            {
                filter.InvoiceCreateDateFrom = InvoiceCreateDateRange.StartDate;
                filter.InvoiceCreateDateTo = InvoiceCreateDateRange.EndDate;
            }
            else
            {
                filter.InvoiceCreateDateFrom = filter.InvoiceCreateDateTo = null;
            }

            // Tabs that stand for one invoice state map to that single type. All and Consignments
            // fall through the switch and leave invoiceType null.
            InvoiceType? invoiceType = null;

            switch (SelectedTab)
            {
                case InvoiceTabType.Draft:
                    invoiceType = InvoiceType.Draft;
                    break;
                case InvoiceTabType.InReview:
                    invoiceType = InvoiceType.InReview;
                    break;
                case InvoiceTabType.Open:
                    invoiceType = InvoiceType.Open;
                    break;
                case InvoiceTabType.Archived:
                    invoiceType = InvoiceType.Archived;
                    break;
            }

            // Always starts as a new empty list, so Types is never null after this point.
            filter.Types = new List<InvoiceType>();

            if (invoiceType.HasValue)
            {
                filter.Types.Add(invoiceType.Value);
            }
            else
            {
                // On the All tab with InReview and Open ticked, _allTypesSelected is false and
                // Types becomes [InReview, Open]. When CheckSelection has found all or none
                // ticked, the flag is true and Types stays empty.
                if (!AllStatusesSelected)
                    filter.Types = AllTypes.Where(x => x.Selected).Select(x => x.Value).ToList();
            }

            // Holds the ticked statuses whatever the tab, so single-state tabs also carry the
            // checkbox state. AllTypes must be initialized before this runs.
            filter.AllTabTypes = AllTypes.Where(x => x.Selected).Select(x => x.Value).ToList();
            // True only on the All tab. On every other tab Types was already narrowed to one type
            // or left empty.
            filter.IsAll = SelectedTab == InvoiceTabType.All;
            return filter;
        }

        /// <summary>
        /// The consignment query uses only customer, phone, sales order number, item and the sales
        /// order date range. Every other filter property is ignored on the Consignments tab.
        /// </summary>
        public ConsignmentFilter BuildConsignmentFilter()
        {
            var filter = new ConsignmentFilter
            {
                CustomerId = SelectedCustomer?.Id,
                CustomerPhone = CustomerPhone,
                SaleOrderNumber = SalesOrderNumber,
                ItemId = SearchItemViewModel.SelectedItem?.Id
            };

            if (SalesOrderDateRange != null && !SalesOrderDateRange.IsEmpty)
            {
                filter.SalesOrderDateFrom = SalesOrderDateRange.StartDate;
                filter.SalesOrderDateTo = SalesOrderDateRange.EndDate;
            }
            else
            {
                filter.SalesOrderDateFrom = filter.SalesOrderDateTo = null;
            }

            return filter;
        }

        /// <summary>
        /// Starts a search and discards the task, so the caller returns before the search finishes
        /// and never observes its result.
        /// </summary>
        public void RefreshData(bool forceLoader = false)
        {
            _ = Search(forceLoader);
        }

        /// <summary>
        /// Loads the invoice counters and then the consignment count one after the other, each from
        /// a freshly built filter. Because the method is async void, callers cannot await it.
        /// </summary>
        public async void RefreshCounters()
        {
            Counters = await _invoiceService.LoadCounters(BuildInvoiceFilter());
            
            ConsigmentsCount = await _consignmentService.LoadCounters(BuildConsignmentFilter());

            // The tag and reason counter refreshes are started without awaiting, so they can
            // finish in any order after this method returns.
            _ = RefreshTagCounters();
            _ = RefreshAttentionNeededReasonCounters();
        }

        /// <summary>
        /// Loads the invoice tags and offers only active ones. A null response is treated as an
        /// empty list, so the result can still hold the extra entry.
        /// </summary>
        public async Task LoadInvoiceTags()
        {
            var all = await _documentTagService.GetAll(BusinessObjectType.Invoice);
            var tags = (all ?? new List<DocumentTagDto>())
                .Where(t => !t.Inactive)
                .Select(t => new SelectableViewModel<DocumentTagDto>
                {
                    Value = t,
                    IsNotNeedRefresh = true
                })
                .ToList();

            // Appends one extra entry with Id -1, named by the form builder settings for invoices.
            // When ticked, it reaches TagIds like any other tag.
            tags.Add(new SelectableViewModel<DocumentTagDto>
            {
                Value = new DocumentTagDto { Id = -1, Name = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.Invoice), BusinessObjectType = BusinessObjectType.Invoice },
                IsNotNeedRefresh = true
            });
            
            // A new collection is assigned instead of filling the old one, so the setter raises
            // the change notification for the whole list.
            Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(tags);
        }

        /// <summary>
        /// Loads every attention-needed reason used for invoices in a single page, with Skip 0 and
        /// Take int.MaxValue. A null response gives an empty list.
        /// </summary>
        public async Task LoadAttentionNeededReasons()
        {
            var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                BusinessObjectType = BusinessObjectType.Invoice,
                IncludeReasonsUsedOnEntityType = true,
                Skip = 0,
                Take = int.MaxValue
            });

            var AttentionReasons = (reasons ?? new List<AttentionNeededReasonListItemDto>())
                .Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
                {
                    Value = r,
                    IsNotNeedRefresh = true
                })
                .ToList();
            
            AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(AttentionReasons);
        }

        /// <summary>
        /// Writes per-tag totals for the current filter into each tag's Counter. It returns early
        /// when there are no tags, so tags being turned off costs no service call.
        /// </summary>
        public async Task RefreshTagCounters()
        {
            if (Tags == null || Tags.Count == 0)
            {
                return;
            }
            var tagCounters = await _invoiceService.LoadTagCounters(BuildInvoiceFilter());


            // A null response leaves the existing counters as they were.
            if (tagCounters == null)
            {
                return;
            }
            
            foreach (var tag in Tags)
            {
                // Matching is by Id. Example: response [{Id 5, Count 3}] with tags 5 and 7 gives 3
                // and 0. The Id -1 entry gets a count only if the response has an Id -1 row.
                var counter = tagCounters.FirstOrDefault(c => c.Id == tag.Value?.Id);
                tag.Counter = counter?.Count ?? 0;
            }
        }

        /// <summary>
        /// Same flow as RefreshTagCounters, applied to attention-needed reasons. A reason with no
        /// matching counter row shows 0.
        /// </summary>
        public async Task RefreshAttentionNeededReasonCounters()
        {
            if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
            {
                return;
            }
            var reasonCounters = await _invoiceService.LoadAttentionNeededReasonCounters(BuildInvoiceFilter());


            if (reasonCounters == null)
            {
                return;
            }
            
            foreach (var reason in AttentionNeededReasons)
            {
                var counter = reasonCounters.FirstOrDefault(c => c.Id == reason.Value?.Id);
                reason.Counter = counter?.Count ?? 0;
            }
        }

        

        #region BaseViewModel impl
        /// <summary>
        /// Both overloads return the same empty string whatever the view parameters, so every
        /// instance reports one identical hash id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return String.Empty;
        }

        public override object GetHashId()
        {
            return String.Empty;
        }

        #endregion


        #region SearchFunctions

        /// <summary>
        /// Tears down the children after the base class. The item search loses its parent
        /// reference, both lists are destroyed if present, and the two quick-view panels are
        /// destroyed and set to null.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            SearchItemViewModel.ParentViewModel = null;
            Invoices?.Destroy();
            ConsignmentList?.Destroy();
            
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
        }

        /// <summary>
        /// Startup sequence. The order matters because later steps read earlier results. Settings
        /// decide which option lists and tag data are loaded. AltSalesReps must exist before the
        /// restrictions are applied. AllTypes must exist before the first filter is built. The
        /// initial search runs last, after the tab and customer are known.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();

            // Users with the InvoicesAll role start filtered to invoices they created themselves.
            // The backing field is set and the notification raised by hand, and ClearFilter later
            // restores the same user.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.InvoicesAll))
            {
                _defaultUser = await _userService.Get(_securityManager?.CurrentUser?.Id);
                _selectedUser = _defaultUser;
                RaisePropertyChanged(() => SelectedUser);
            }

            await base.InitializeInternal();
            // Builds the status checkboxes before anything can call BuildInvoiceFilter, because
            // that method reads AllTypes without a null check.
            InitAllTypes();

            Counters = new InvoiceCounters();

            var settings = await _companySettingsProvider.Get();
            // Cached so SearchWarehouses can leave out warehouse-type stores when the company
            // setting hides them.
            ExcludeWarehouseTypeStores = !settings.ShowWarehouseTypeStoreInStoreDropdown;
            UseBrands = settings.CustomerUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = settings.CustomerUseCategories;
            RaisePropertyChanged(() => UseCategories);
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);

            // Users without the MiscUser role start with channels excluded. ClearFilter applies
            // the same rule again.
            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.MiscUser))
            {
                ExcludeChannels = true;
            }

            FilterCustomerType = await _customerTypeService.GetDefaultFilterCustomerType();

            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.CentralSalesman))
            {
                SelectedSalesRep = _securityManager.CurrentSalesRep;
            }

            // The list includes a no-rep entry as returned by GetAllDtoWithNoRep. The restriction
            // step right after it chooses from this list.
            var salesReps = await _salesRepService.GetAllDtoWithNoRep(true);

            AltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
            ApplySalesRepRestrictions();

            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAllShort(false);
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }

            var paymentTerms = await _paymentTermService.GetAll();
            PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(paymentTerms);

            // These eight statuses become the options offered in the status picker.
            // SelectedSaleOrderStatuses is not set here, so it starts as null.
            var initialSelectedSaleOrderStatuses = new List<SaleOrderStatus>
            {
                SaleOrderStatus.Submitted,
                SaleOrderStatus.Shipped,
                SaleOrderStatus.InProgress,
                SaleOrderStatus.Override,
                SaleOrderStatus.ReadyToShip,
                SaleOrderStatus.Quote,
                SaleOrderStatus.OrderSaved,
                SaleOrderStatus.WarehouseOverride
            };


            SaleOrderStatuses = new ObservableRangeCollection<SaleOrderStatus>(initialSelectedSaleOrderStatuses);

            UseConsignments = settings.CustomerConsignment;
            RaisePropertyChanged(() => UseConsignments);

            // Opening from a customer shows that customer's invoices on the All tab. Otherwise the
            // sales order number and tab come from the SearchNumber and SelectedTab view
            // parameters.
            if (ViewParams.HasValue<long?>("OpenInvoiceCustomerId"))
            {
                var customerId = ViewParams.Get<long?>("OpenInvoiceCustomerId");

                // Written to the backing field so no search starts yet. A missing id becomes 0
                // through GetValueOrDefault before the lookup.
                _selectedCustomer= await _customerService.LoadById(customerId.GetValueOrDefault(), ShowCustomerDisplayName, false);
                _selectedTab = InvoiceTabType.All;
            }
            else
            {
                _salesOrderNumber = ViewParams.Get<string>("SearchNumber");
                _selectedTab = ViewParams.Get<InvoiceTabType>("SelectedTab");
            }

            // The fields above were written directly, so their notifications are raised here in
            // one batch.
            RaisePropertyChanged(() => SelectedCustomer);
            RaisePropertyChanged(() => SelectedTab);
            RaisePropertyChanged(() => SalesOrderNumber);
            RaisePropertyChanged(() => Location);
            // Set by hand because _selectedTab was assigned without its setter.
            IsInvoices = !(_selectedTab == InvoiceTabType.Consignments);
            // The consignment list is resolved up front, so ClearFilter and a switch to the
            // Consignments tab find it already in place.
            ConsignmentList = DependencyLocator.ConsignmentList;
            ConsignmentList.ParentModel = this;
            
            // Tags and attention reasons are loaded only when the company enables invoice tags.
            // Otherwise both collections stay null and their counter refreshes return early.
            if (settings.EnableInvoiceTags)
            {
                await LoadInvoiceTags();
                await LoadAttentionNeededReasons();
            }

            // The first search, awaited with the loader shown, so initialization completes only
            // after results arrive.
            await Search(true);

            return true;
        }

        /// <summary>
        /// Paged customer lookup for the customer picker. A first page (Skip 0) replaces Customers
        /// and later pages append to it. Returns whether this page had any rows.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var result = await _customerService.SearchCustomersByName(filter, true,showDisplayName: ShowCustomerDisplayName);
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            }
            else
            {
                // Appending assumes a first page already created the collection.
                Customers.AddRange(result);
            }
            return result.Any();
        }

        /// <summary>
        /// Paged warehouse lookup that honours ExcludeWarehouseTypeStores. Replaces Warehouses on
        /// the first page, appends on later ones, and returns whether rows came back.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var result = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores, false, true);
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
        /// Routes the current filter to the active list. On invoice tabs, the list gets the tab and
        /// a freshly built filter before its own search runs. On the Consignments tab, the
        /// consignment list is searched with the consignment filter.
        /// </summary>
        public async Task Search(bool forceLoader = false)
        {
            // IsInvoices follows the selected tab: every tab but Consignments searches the invoice
            // list.
            if (IsInvoices)
            {
                // Lazy resolution, so the invoice list exists only once an invoice tab has been
                // searched.
                if (Invoices == null)
                {
                    Invoices = DependencyLocator.InvoiceList;
                    Invoices.ParentModel = this;
                }
                // The tab is set before the filter, so the list sees both when its search starts.
                Invoices.SelectedTab = SelectedTab;
                Invoices.Filter = BuildInvoiceFilter();
                await Invoices.Search(forceLoader);
            }
            else if (SelectedTab == InvoiceTabType.Consignments)
            {
                // Normally already set by InitializeInternal. This guard covers a search that
                // arrives before that assignment.
                if (ConsignmentList == null)
                {
                    ConsignmentList = DependencyLocator.ConsignmentList;
                    ConsignmentList.ParentModel = this;
                }
                await ConsignmentList.Search(BuildConsignmentFilter());
            }
        }


        /// <summary>
        /// On an external refresh that carries OpenInvoiceCustomerId, reloads that customer and
        /// switches to the All tab before searching. Every refresh ends in a search with the loader
        /// shown.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (externalRefresh)
            {
                if (ViewParams.HasValue<long?>("OpenInvoiceCustomerId"))
                {
                    var customerId = ViewParams.Get<long?>("OpenInvoiceCustomerId");

                    // The fields are written directly and the notifications raised afterwards, so
                    // only the one awaited search below runs.
                    _selectedCustomer = await _customerService.LoadById(customerId.GetValueOrDefault(), ShowCustomerDisplayName, false);
                    _selectedTab = InvoiceTabType.All;
                    IsInvoices = true;
                    RaisePropertyChanged(() => SelectedCustomer);
                    RaisePropertyChanged(() => SelectedTab);
                }
            }
            await Search(true);
        }

        /// <summary>
        /// Returns all filters to their defaults and searches again. The defaults are
        /// role-dependent: created-by goes back to _defaultUser, ExcludeChannels follows MiscUser,
        /// and the sales rep is cleared only for RegularUser. Status checkboxes go back to
        /// everything except Archived.
        /// </summary>
        private void ClearFilter()
        {
            SearchItemViewModel.Clear();
            SalesOrderNumber = null;
            InvoiceNumber = null;
            SalesOrderDateRange = null;
            InvoiceCreateDateRange = null;
            RequestedShipDateRange = null;
            ShippedDateRange = null;
            InvoiceDateRange = null;
            SelectedCustomer = null;
            SelectedWarehouse = null;
            CustomerPhone = null;
            CustomerPoNumber = null;
            // The emailed flags are reset through their fields with a manual notification. The
            // effect matches assigning the properties.
            _showEmailed = false;
            RaisePropertyChanged(()=>ShowEmailed);
            _showNotEmailed = false;
            RaisePropertyChanged(()=>ShowNotEmailed);
            ChargeCC = false;
            Location = null;
            // Unticks every tag and reason in place, keeping the loaded lists and their counters.
            if (Tags != null)
            {
                foreach (var tg in Tags)
                {
                    tg.Selected = false;
                }
            }
            if (AttentionNeededReasons != null)
            {
                foreach (var reason in AttentionNeededReasons)
                {
                    reason.Selected = false;
                }
            }
            _attentionNeededOnly = false;
            RaisePropertyChanged(() => AttentionNeededOnly);
            _noAttentionNeededOnly = false;
            RaisePropertyChanged(() => NoAttentionNeededOnly);
            FilterCustomerType = null;
            ShowOnlyPaid = false;
            ShowOnlyAdvanceBillingInvoices = false;
            SelectedUser = _defaultUser;
            // The alternate-rep selection is emptied here, and ApplySalesRepRestrictions below can
            // put an enforced selection back.
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            ExcludeChannels = !_securityManager.CurrentUser.Roles.Contains(UserRoles.MiscUser);
            OnlyZeroRate = false;
            AgeFrom = null;
            AgeTo = null;

            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.RegularUser))
            {
                SelectedSalesRep = null;
            }

            SelectedBrands = new List<BrandDto>();
            SelectedCategories = new List<NameDescriptionDto>();
            SelectedPaymentTerms = new List<PaymentTermDto>();
            SelectedSaleOrderStatuses = new List<SaleOrderStatus>();
            // Clears the all-or-none flag, so the checkbox state set below drives Types again.
            _allTypesSelected = false;
            RaisePropertyChanged(()=>AllStatusesSelected);

            if (Invoices != null)
            {
                Invoices.SelectAll = false;
            }
            // Relies on ConsignmentList having been assigned during initialization.
            ConsignmentList.SelectAll = false;
            // Same default as InitAllTypes: InReview and Open ticked, Archived unticked.
            foreach (var type in AllTypes)
            {
                if (type.Value != InvoiceType.Archived)
                {
                    type.SetSelection(true);
                }
                else
                {
                    type.SetSelection(false);
                }
                
            }
            // Must come after the selection was emptied, so a restricted user ends up with the
            // enforced alternate reps rather than none.
            ApplySalesRepRestrictions();
            // The search is started without being awaited, so the command returns right away.
            _ = Search(true);
        }
        #endregion

        /// <summary>
        /// Creates the three status checkboxes with this view model as parent. InReview and Open
        /// are ticked by default and Archived is left as created. With that mix, the all-or-none
        /// flag starts false.
        /// </summary>
        private void InitAllTypes()
        {
            AllTypes = new List<StatusViewModel<InvoiceType>>
            {
                new StatusViewModel<InvoiceType>
                {
                    Value = InvoiceType.InReview,
                    ParentViewModel = this,
                    IsNotNeedRefresh = true
                },
                new StatusViewModel<InvoiceType>
                {
                    Value = InvoiceType.Open,
                    ParentViewModel = this,
                    IsNotNeedRefresh = true
                },
                new StatusViewModel<InvoiceType>
                {
                    Value = InvoiceType.Archived,
                    ParentViewModel = this,
                    IsNotNeedRefresh = true
                }
            };

            foreach (var type in AllTypes)
            {
                if (type.Value != InvoiceType.Archived)
                {
                    type.SetSelection(true);
                }
            }

            // Set directly rather than through CheckSelection, because two of three ticked is
            // neither all nor none.
            _allTypesSelected = false;
            RaisePropertyChanged(() => AllStatusesSelected);

            RaisePropertyChanged(() => CanUnselectAll);
        }

        /// <summary>
        /// Recomputes the all-or-none flag from the checkboxes. When every box is ticked, or none
        /// is, the flag becomes true and every box is unticked. Example: ticking Archived as well
        /// gives all three ticked, so the flag turns true, the boxes clear, and BuildInvoiceFilter
        /// sends an empty Types list.
        /// </summary>
        public void CheckSelection()
        {
            _allTypesSelected = AllTypes.All(x => x.Selected) || AllTypes.All(x => !x.Selected);
            RaisePropertyChanged(() => AllStatusesSelected);
            RaisePropertyChanged(() => CanUnselectAll);

            // After this loop the boxes are all unticked, but _allTypesSelected keeps its true
            // value until the next check.
            if (_allTypesSelected)
            {
                foreach (var type in AllTypes)
                {
                    type.SetSelection(false);
                }
            }
        }

        /// <summary>
        /// Copies server totals onto the status checkboxes. InReview gets InReviewCount, Open gets
        /// UnpaidCount, and Archived gets ArchivedCount. A null counters argument would throw on
        /// the first type.
        /// </summary>
        public void MapCounters(InvoiceCounters counters)
        {
            foreach (var type in AllTypes)
            {
                switch (type.Value)
                {
                    case InvoiceType.InReview:
                        type.Counter = counters.InReviewCount;
                        break;
                    case InvoiceType.Open:
                        type.Counter = counters.UnpaidCount;
                        break;
                    case InvoiceType.Archived:
                        type.Counter = counters.ArchivedCount;
                        break;
                }
            }
        }

        /// <summary>
        /// Paged sales rep lookup that replaces SalesReps on the first page, appends on later ones,
        /// and reports whether the page had rows.
        /// </summary>
        private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
        {
            var result = await _salesRepService.Search(filter.GetNameFilter(), true);
            if (filter.Skip == 0)
            {
                SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(result);
            }
            else
            {
                SalesReps.AddRange(result);
            }
            return result.Any();
        }

        /// <summary>
        /// Paged customer type lookup built from the name filter. It follows the same
        /// replace-or-append rule and returns whether any types came back.
        /// </summary>
        private async Task<bool> SearchCustomerTypeName(SearchFilterModel filter)
        {
            var result = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(result);
            }
            else
            {
                CustomerTypes.AddRange(result);
            }

            return result.Any();

        }

        /// <summary>
        /// Paged user lookup for the created-by filter. It copies name and paging from the name
        /// filter into a UserFilter.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var namefilter = filter.GetNameFilter();
            
            var searchFilter = new UserFilter
            {
                Name = namefilter.Name,
                Skip = namefilter.Skip,
                Take = namefilter.Take
            };

            // Users with the GeneralEdit role who have a warehouse see only users of that
            // warehouse. Users without a warehouse get no warehouse limit.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.GeneralEdit))
            {
                if (_securityManager.CurrentUser?.WarehouseId is not null)
                {
                    searchFilter.WarehouseId = (long)_securityManager.CurrentUser?.WarehouseId;
                }
            }

            var result = await _userService.Search(searchFilter);
            
            // The first page replaces Users and later pages append. The return value tells the
            // caller whether this page held any users.
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(result);
            }
            else
            {
                Users.AddRange(result);
            }

            return result.Any();
        }
    }
}
