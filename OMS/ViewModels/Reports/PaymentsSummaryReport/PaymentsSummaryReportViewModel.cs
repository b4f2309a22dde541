/*
 * Drives the payments summary report screen: it holds the filter choices the user makes, copies
 * them into the shared Filter before each search, and turns each returned row into a child item
 * view model. InitializeInternal fills the lookup lists and applies any preset values before the
 * base class runs. A refresh loads the rows through the base class and then loads the totals panel
 * with the same Filter. Commands act on the current Items and SelectedModel: exporting to Excel,
 * marking checks received or not received, opening a payment or a linked invoice or credit, and
 * paged name searches for customers, cash registers and users.
 */
using Microsoft.VisualStudio.Threading;
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Microsoft.Win32;
using OMS.CashRegister.Services;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Reports.Commands;
using OMS.Remote.Services.Interfaces;

#endregion

namespace OMS.ViewModels.Reports.PaymentsSummaryReport
{
    public partial class PaymentsSummaryReportViewModel :
        ListViewModel<PaymentsSummaryListItemDto, PaymentsSummaryFilter, PaymentsSummaryReportItemViewModel>,
        ICustomerReportViewModel
    {
        #region Private Fields

        /// <summary>
        /// Services and helpers are injected once by the constructor and never reassigned;
        /// _reportService is the same instance handed to the base class as its data source, so
        /// rows, totals and exports all come from one service.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly CashRegisterService _cashRegisterService;
        private readonly CustomerTypeService _customerTypeService;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly SecurityManager _securityManager;
        private readonly UserService _userService;
        private readonly PaymentService _paymentService;

        /// <summary>
        /// Backing list for the customer picker; SearchCustomersByName replaces it on the first
        /// page and appends to it on later pages.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;

        /// <summary>
        /// Warehouses holds every warehouse loaded at start-up; SelectedWarehouses holds the user's
        /// choice, and only the Ids of its entries reach the Filter.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private decimal _total;
        /// <summary>
        /// Preset values read once in InitializeInternal: when present they override the date range
        /// and preselect warehouses and customer types by Id after the lookup lists are loaded.
        /// </summary>
        private DateRange _initDateRange;
        private IList<long> _initWarehoseIds;
        private IList<long> _initCustomerTypeIds;
        /// <summary>
        /// Backing field for the header checkbox; SelectionChanged and ClearFilter write it
        /// directly and then raise the change themselves.
        /// </summary>
        private bool _selectAll;
        private DateRange _orderDate;
        private PaymentType? _paymentType;
        private MerchantTransactionStatus? _status;
        private MerchantPaymentType? _charge;
        private decimal? _amountFrom;
        private decimal? _amountTo;
        private ObservableRangeCollection<CashRegisterDto> _cashRegisters;
        private CashRegisterDto _selectedCashRegister;
        private PaymentProviderType? _providerType;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

        /// <summary>
        /// Totals shown above the grid; only RefreshCounters assigns them, each one from the same
        /// field of the server's totals object.
        /// </summary>
        private decimal _totalPaymentAmount;
        private decimal _totalCash;
        private decimal _totalCheck;
        private decimal _totalCreditCard;
        private decimal _totalGiftCards;
        private decimal _totalVoucher;
        private decimal _totalVisa;
        private decimal _totalMasterCard;
        private decimal _totalAmex;
        private decimal _totalDiscover;
        /// <summary>
        /// Fixed list of card types built in InitializeInternal; the user's picks are kept as a
        /// plain List that ApplySearchParams hands to the Filter as the same list instance, not a
        /// copy.
        /// </summary>
        private ObservableRangeCollection<CreditCardTypes> _allCreditCardTypes;
        private List<CreditCardTypes> _selectedCreditCardTypes;
        private ObservableRangeCollection<NameDto> _salesReps;
        private ObservableRangeCollection<NameDto> _selectedSalesReps;
        private ObservableRangeCollection<UserModel> _users;
        private UserModel _selectedUser;
        /// <summary>
        /// When true, ApplySearchParams passes the flag to the Filter; ClearFilter sets it back to
        /// false.
        /// </summary>
        private bool _showOnlyNotApplied;
        private ApplicationType? _applicationType;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the injected services and child view models, then links the date range filter
        /// back to this view model through ParentViewModel; InitializeInternal later depends on all
        /// the child panels being present.
        /// </summary>
        public PaymentsSummaryReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            CustomerService customerService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            CashRegisterService cashRegisterService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel,
            CustomerTypeService customerTypeService,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            SalesRepresentativeService salesRepresentativeService,
            SecurityManager securityManager,
            UserService userService,
            PaymentService paymentService)
            : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // The date filter gets a reference back to this report, so both sides can reach each
            // other from here on.
            ListFilterDateRange.ParentViewModel = this;
            _cashRegisterService = cashRegisterService;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            InvoiceBulkPaymentQuickViewDetailedPanel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
            _customerTypeService = customerTypeService;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
            _salesRepresentativeService = salesRepresentativeService;
            _securityManager = securityManager;
            _userService = userService;
            _paymentService = paymentService;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Takes the clicked row item as its parameter and passes it to OpenTransaction; this
        /// property is virtual, so a subclass can supply a different command.
        /// </summary>
        public virtual DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, PaymentsSummaryReportItemViewModel>(() => OpenTransactionCommand, OpenTransaction);

        /// <summary>
        /// Receives a linked document from a row and lets OpenOrder choose the panel or screen by
        /// its business object type.
        /// </summary>
        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

        /// <summary>
        /// The two marking commands act on SelectedModel, not on a command parameter, so a row must
        /// be selected before either runs.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkAsReceivedCommand => GetAsyncCommand(() => MarkAsReceivedCommand, MarkAsReceivedAsync);

        public SimpleAsyncDelegateCommand MarkAsNotReceivedCommand => GetAsyncCommand(() => MarkAsNotReceivedCommand, MarkAsNotReceivedAsync);

        /// <summary>
        /// The three search commands back paged pickers: each receives a SearchFilterModel with
        /// Skip and Take and returns whether that page held any results.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchCashRegistersCommand => GetAsyncCommand(() => SearchCashRegistersCommand, SearchCashRegisters);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }

        public DateRange OrderDate
        {
            get => _orderDate;
            set { _orderDate = value; RaisePropertyChanged(() => OrderDate); }
        }

        public PaymentType? PaymentType
        {
            get => _paymentType;
            set { _paymentType = value; RaisePropertyChanged(() => PaymentType); }
        }

        public MerchantTransactionStatus? Status
        {
            get => _status;
            set { _status = value; RaisePropertyChanged(() => Status); }
        }

        public MerchantPaymentType? Charge
        {
            get => _charge;
            set { _charge = value; RaisePropertyChanged(() => Charge); }
        }

        public decimal? AmountFrom
        {
            get => _amountFrom;
            set { _amountFrom = value; RaisePropertyChanged(() => AmountFrom); }
        }

        public decimal? AmountTo
        {
            get => _amountTo;
            set { _amountTo = value; RaisePropertyChanged(() => AmountTo); }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            // Every assignment, null included, also starts the sub-customer preset command without
            // awaiting it, so the setter returns before that command finishes, and ClearFilter
            // triggers it too.
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
        }

        public ApplicationType? ApplicationType
        {
            get => _applicationType;
            set { _applicationType = value; RaisePropertyChanged(() => ApplicationType); }
        }

        /// <summary>
        /// Plain auto-property with no change notification; ApplySearchParams copies it to
        /// Filter.CustomerIds as the same list reference.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }

        public PaymentProviderType? ProviderType
        {
            get => _providerType;
            set { _providerType = value; RaisePropertyChanged(() => ProviderType); }
        }

        public decimal Total
        {
            get => _total;
            set { _total = value; RaisePropertyChanged(() => Total); }
        }

        public ObservableRangeCollection<CashRegisterDto> CashRegisters
        {
            get => _cashRegisters;
            set { _cashRegisters = value; RaisePropertyChanged(() => CashRegisters); }
        }

        public CashRegisterDto SelectedCashRegister
        {
            get => _selectedCashRegister;
            set { _selectedCashRegister = value; RaisePropertyChanged(() => SelectedCashRegister); }
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
        }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
        {
            get => _selectedCustomerTypes;
            set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
        }

        /// <summary>
        /// Reflects whether every loaded row is selected; see SelectionChanged for how it is
        /// recomputed.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set { _selectAll = value; RaisePropertyChanged(() => SelectAll); }
        }

        /// <summary>
        /// Grand total of the report; the card and tender totals below it are set together by
        /// RefreshCounters.
        /// </summary>
        public decimal TotalPaymentAmount
        {
            get => _totalPaymentAmount;
            set { _totalPaymentAmount = value; RaisePropertyChanged(() => TotalPaymentAmount); }
        }

        public decimal TotalCash
        {
            get => _totalCash;
            set { _totalCash = value; RaisePropertyChanged(() => TotalCash); }
        }

        public decimal TotalCheck
        {
            get => _totalCheck;
            set { _totalCheck = value; RaisePropertyChanged(() => TotalCheck); }
        }

        public decimal TotalCreditCard
        {
            get => _totalCreditCard;
            set { _totalCreditCard = value; RaisePropertyChanged(() => TotalCreditCard); }
        }

        public decimal TotalGiftCards
        {
            get => _totalGiftCards;
            set { _totalGiftCards = value; RaisePropertyChanged(() => TotalGiftCards); }
        }

        public decimal TotalVoucher
        {
            get => _totalVoucher;
            set { _totalVoucher = value; RaisePropertyChanged(() => TotalVoucher); }
        }

        public decimal TotalVisa
        {
            get => _totalVisa;
            set { _totalVisa = value; RaisePropertyChanged(() => TotalVisa); }
        }

        public decimal TotalMasterCard
        {
            get => _totalMasterCard;
            set { _totalMasterCard = value; RaisePropertyChanged(() => TotalMasterCard); }
        }

        public decimal TotalAmex
        {
            get => _totalAmex;
            set { _totalAmex = value; RaisePropertyChanged(() => TotalAmex); }
        }

        public decimal TotalDiscover
        {
            get => _totalDiscover;
            set { _totalDiscover = value; RaisePropertyChanged(() => TotalDiscover); }
        }

        public ObservableRangeCollection<CreditCardTypes> AllCreditCardTypes
        {
            get => _allCreditCardTypes;
            set { _allCreditCardTypes = value; RaisePropertyChanged(() => AllCreditCardTypes); }
        }

        public List<CreditCardTypes> SelectedCreditCardTypes
        {
            get => _selectedCreditCardTypes;
            set { _selectedCreditCardTypes = value; RaisePropertyChanged(() => SelectedCreditCardTypes); }
        }

        public ObservableRangeCollection<NameDto> SalesReps
        {
            get => _salesReps;
            set { _salesReps = value; RaisePropertyChanged(() => SalesReps); }
        }

        public ObservableRangeCollection<NameDto> SelectedSalesReps
        {
            get => _selectedSalesReps;
            set { _selectedSalesReps = value; RaisePropertyChanged(() => SelectedSalesReps); }
        }

        public ObservableRangeCollection<UserModel> Users
        {
            get => _users;
            set { _users = value; RaisePropertyChanged(() => Users); }
        }

        public UserModel SelectedUser
        {
            get => _selectedUser;
            set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); }
        }

        public bool ShowOnlyNotApplied
        {
            get => _showOnlyNotApplied;
            set { _showOnlyNotApplied = value; RaisePropertyChanged(() => ShowOnlyNotApplied); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called when a row's selection changes: recomputes the header checkbox from all loaded
        /// Items. With no rows, All returns true, so SelectAll becomes true on an empty grid.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            // Lets commands whose enabled state depends on the selection re-check it.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Ignores viewParams and returns a fresh Guid on every call, so no two calls ever produce
        /// equal ids.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the date filter and the three quick view panels first, then loads the lookup
        /// lists, and calls the base initialization last so every list and preset is in place
        /// before it runs; the base result is returned unchanged.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await ListFilterDateRange.Initialize();
            await InvoiceQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await InvoiceBulkPaymentQuickViewDetailedPanel.Initialize();

            var customerTypes = (await _customerTypeService.GetAll()).ToList();
            // A synthetic entry with Id -1 is appended after the server's types, so it shows last;
            // when chosen, -1 goes into Filter.CustomerTypeIds like any real Id.
            customerTypes.Add(new CustomerTypeDto() { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);


            // Runs after ListFilterDateRange.Initialize, so a preset range replaces whatever range
            // that call set up.
            if (_initDateRange != null)
            {
                ListFilterDateRange.DateRange = _initDateRange;
            }

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            // Preselection happens only when preset Ids exist; otherwise SelectedWarehouses stays
            // as it was, and while it is null ApplySearchParams sends null WarehouseIds.
            if (_initWarehoseIds?.Count > 0)
            {
                var whs = Warehouses.WhereInBy(_initWarehoseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(whs);
            }

            if (_initCustomerTypeIds?.Any() == true)
            {
                // Matches against the local list that already includes the -1 entry, so a preset
                // Id of -1 selects the "NO Customer Type" entry; entries without an Id are never
                // matched.
                var cts = customerTypes.Where(x => x.Id.HasValue && _initCustomerTypeIds.Contains(x.Id.Value)).ToList();
                SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(cts);
            }

            // Six card types are offered, in this order; the list is built here and not loaded
            // from a service.
            AllCreditCardTypes = new ObservableRangeCollection<CreditCardTypes>()
            {
                CreditCardTypes.Discover,
                CreditCardTypes.MasterCard,
                CreditCardTypes.Visa,
                CreditCardTypes.AmericanExpress,
                CreditCardTypes.Not_Visa_Not_MasterCard_Not_Amex,
                CreditCardTypes.US_Debit_Network
            };

            var repsList = await _salesRepresentativeService.GetAll();
            SalesReps = new ObservableRangeCollection<NameDto>(repsList);

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Builds one item view model per DTO, resolved from the container and linked back to this
        /// report. Select is lazy, so each enumeration of the result resolves fresh instances;
        /// callers should enumerate it once.
        /// </summary>
        protected override IEnumerable<PaymentsSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<PaymentsSummaryListItemDto> items)
        {
            return items.Select(x =>
            {
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsSummaryReportItemViewModel>();
                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = x;
                return itemViewModel;
            });
        }

        /// <summary>
        /// Runs the base step first, then copies every filter control into Filter, overwriting any
        /// value the base may have set for the same fields.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Both dates become null when the date filter or its range is null.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.PaymentType = PaymentType;
            Filter.Status = Status;
            Filter.ProviderType = ProviderType;
            Filter.Charge = Charge;
            Filter.AmountFrom = AmountFrom;
            Filter.AmountTo = AmountTo;
            Filter.CashRegisterId = SelectedCashRegister?.Id;
            // Selections without an Id are dropped: Ids 3, none and 7 give [3, 7]. A null
            // selection gives a null list, while an empty selection gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Assigned by reference: later edits to SelectedCreditCardTypes change the Filter's
            // list as well.
            Filter.CreditCardTypes = SelectedCreditCardTypes;
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Only the Id of the chosen user is sent; no user gives null.
            Filter.UserId = SelectedUser?.Id;
            Filter.ShowOnlyNotApplied = ShowOnlyNotApplied;
            Filter.CustomerIds = CustomerIds;
            Filter.ApplicationType = ApplicationType;
        }

        /// <summary>
        /// Resets every filter control to its empty state and then reloads the data. Multi-select
        /// filters become empty collections, so the next search sends empty Id lists, while credit
        /// card types become null.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // Going through the property setter also fires the sub-customer preset command.
            SelectedCustomer = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            PaymentType = null;
            Status = null;
            ProviderType = null;
            Charge = null;
            AmountFrom = null;
            AmountTo = null;
            SelectedCashRegister = null;
            OrderDate = new DateRange(null, null);
            SelectedCreditCardTypes = null;
            SelectedSalesReps = new ObservableRangeCollection<NameDto>();
            SelectedUser = null;
            // The date filter clears itself; no null range is assigned from here.
            ListFilterDateRange?.Clear();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            ShowOnlyNotApplied = false;
            ApplicationType = null;
            // Written to the field and then announced, so the header checkbox updates without
            // going through the setter.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            // Reload after the reset, so the grid and totals reflect the cleared filter.
            await RefreshData();
        }

        /// <summary>
        /// Fetches the totals for the current Filter. A null reply returns early and leaves the
        /// earlier totals on screen instead of zeroing them.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var counters = await _reportService.LoadPaymentsSummaryReportTotalsAsync(Filter);
            if (counters == null)
                return;

            TotalPaymentAmount = counters.TotalPaymentAmount;
            TotalCash = counters.TotalCash;
            TotalCheck = counters.TotalCheck;
            TotalCreditCard = counters.TotalCreditCard;
            TotalGiftCards = counters.TotalGiftCards;
            TotalVoucher = counters.TotalVoucher;
            TotalVisa = counters.TotalVisa;
            TotalMasterCard = counters.TotalMasterCard;
            TotalAmex = counters.TotalAmex;
            TotalDiscover = counters.TotalDiscover;
        }

        /// <summary>
        /// Registers 15 columns with the column selector, all mapped with true, in the order they
        /// are added; the list is stored under the "PaymentsSummaryReportColumns" key, and the
        /// selector's Init result is returned.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var models = new List<ColumnSelectorItemViewModel>();

            var model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Payment Date", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Payment Number", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Payment Amount", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Customer", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Applied", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Payment Type", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Card Type", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Number of Payment", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Authorization #", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Status", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Merchant", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Created From", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Charge", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("User", true);
            models.Add(model);

            model = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            model.Map("Store", true);
            models.Add(model);

            return await ColumnSelector.Init(models, "PaymentsSummaryReportColumns", true);
        }

        /// <summary>
        /// Tears down the base first, then the column selector, then each quick view panel. The
        /// panels are set to null after Destroy, so a repeated call skips them.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ColumnSelector?.Destroy();

            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }

            if (CustomerCreditQuickViewDetailedPanel != null)
            {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }

            if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
            {
                InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
                InvoiceBulkPaymentQuickViewDetailedPanel = null;
            }
        }

        /// <summary>
        /// Rows are loaded first through the base class, then the totals, so both use the Filter as
        /// it stands after the base refresh.
        /// </summary>
        protected override async Task RefreshDataInternal(bool extertalRefresh = false)
        {
            await base.RefreshDataInternal(extertalRefresh);

            await RefreshCounters();
        }

        /// <summary>
        /// Paged lookup: Skip 0 starts a new list, so a fresh search drops older results, and any
        /// later page is appended. Returns false on an empty page, for example when Skip 40 finds
        /// nothing more.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter, true);
            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            else
                Customers.AddRange(customers);

            return customers.Any();
        }

        /// <summary>
        /// Same paging rule as the customer search: the first page replaces CashRegisters and later
        /// pages extend it.
        /// </summary>
        private async Task<bool> SearchCashRegisters(SearchFilterModel filter)
        {
            var cashRegistersResult = await _cashRegisterService.Search(filter);
            if (filter.Skip == 0)
                CashRegisters = new ObservableRangeCollection<CashRegisterDto>(cashRegistersResult);
            else
                CashRegisters.AddRange(cashRegistersResult);

            return cashRegistersResult.Any();
        }

        /// <summary>
        /// False when the date filter is missing or reports that it cannot search.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() == true;
        }

        /// <summary>
        /// Only acts on the selected row when it has an Id and is a check. The server call comes
        /// first, so the row is marked locally only if that call completes without throwing.
        /// </summary>
        private async Task MarkAsReceivedAsync()
        {
            if (SelectedModel.Id.HasValue && SelectedModel.Model.Type == BusinessObjectType.Check)
            {
                await _paymentService.MarkAsReceived(SelectedModel.Id.Value);
                SelectedModel.SetReceived();
            }
        }

        /// <summary>
        /// Same guard and order as MarkAsReceivedAsync: the server update first, then the local row
        /// state.
        /// </summary>
        private async Task MarkAsNotReceivedAsync()
        {
            if (SelectedModel.Id.HasValue && SelectedModel.Model.Type == BusinessObjectType.Check)
            {
                await _paymentService.MarkAsNotReceived(SelectedModel.Id.Value);
                SelectedModel.SetNotReceived();
            }
        }

        /// <summary>
        /// The rows loaded on the screen; the report's totals carry no row count.
        /// </summary>
        private int TotalRowsCount => Items.Count;

        /// <summary>
        /// Opens the row's payment in its own screen; with no row it does nothing.
        /// </summary>
        private void OpenTransaction(PaymentsSummaryReportItemViewModel item)
        {
            // Also returns when the row exists but has no Id.
            if (item?.Id == null)
                return;

            // Passes the row's business type and customer, so the navigation helper can choose the
            // matching screen.
            _transactionNavigationHelper.OpenTransaction(item.Model.Type, item.Id, item.Model.CustomerId);
        }

        /// <summary>
        /// Exports to Excel after a Yes/No prompt. With rows selected, the service exports just
        /// those rows and fileExportModel writes the file; with none selected, the user picks a
        /// file and the service streams the whole filtered report into it. IsBusy blocks a second
        /// start and is cleared in finally even when an exception is thrown.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The base name, extension, auto-fit setting and column list here are used only by
                // the selected-rows branch; the whole-report branch uses only the name and
                // extension, for the dialog's suggested file name.
                var fileExportModel = new ExportFileModel<ColumnForExcel>();
                fileExportModel.FileName = "PaymentSummaryReport";
                fileExportModel.Extension = "xlsx";
                fileExportModel.IsSetAutoFitToColumns = true;

                // Maps each spreadsheet column to an item view model property by name; Applied is
                // marked hidden, and the others set widths of 25 or 35.
                fileExportModel.Columns = new List<ColumnForExcel>
                {
                    new ColumnForExcel(2, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Payment Number", nameof(PaymentsSummaryReportItemViewModel.PaymentNumber), width: 25),
                    new ColumnForExcel(3, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.DateTime, "Payment Date", nameof(PaymentsSummaryReportItemViewModel.PaymentDate), width: 25),
                    new ColumnForExcel(4, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.Money, "Payment Amount", nameof(PaymentsSummaryReportItemViewModel.PaymentAmount), width: 25),
                    new ColumnForExcel(5, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Status", nameof(PaymentsSummaryReportItemViewModel.Status), width: 25),
                    new ColumnForExcel(6, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Customer", nameof(PaymentsSummaryReportItemViewModel.Customer), width: 35),
                    new ColumnForExcel(7, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Applied", nameof(PaymentsSummaryReportItemViewModel.Applied), hidden: true),
                    new ColumnForExcel(7, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Payment Type", nameof(PaymentsSummaryReportItemViewModel.PaymentType), width: 35),
                    new ColumnForExcel(16, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Card Type", nameof(PaymentsSummaryReportItemViewModel.CardType), width: 25),
                    new ColumnForExcel(26, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Number of Payment", nameof(PaymentsSummaryReportItemViewModel.NumberOfPayment), width: 25),
                    new ColumnForExcel(8, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Authorization #", nameof(PaymentsSummaryReportItemViewModel.AuthorizationNumber), width: 35),
                    new ColumnForExcel(9, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Merchant", nameof(PaymentsSummaryReportItemViewModel.Merchant), width: 35),
                    new ColumnForExcel(10, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Created From", nameof(PaymentsSummaryReportItemViewModel.CreatedFrom), width: 35),
                    new ColumnForExcel(11, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Charge", nameof(PaymentsSummaryReportItemViewModel.Charge), width: 25),
                    new ColumnForExcel(13, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "User", nameof(PaymentsSummaryReportItemViewModel.User), width: 35),
                    new ColumnForExcel(14, OMS.Utils.Helpers.Excel.Enums.ExcelDataType.String, "Store", nameof(PaymentsSummaryReportItemViewModel.Store), width: 35)
                };

                // Keeps only selected rows that have an Id, pairing each Id with its business type
                // for the server export.
                var selectedModels = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => new KeyValuePair<long, BusinessObjectType>(x.Id.Value, x.Model.Type)).ToList();

                // If any rows are selected, the prompt counts only those. Otherwise it counts the
                // rows loaded on the screen. For example, 3 selected rows out of 500 gives
                // "export 3 row(s)".
                var totalCount = selectedModels?.Count > 0 ? selectedModels.Count : TotalRowsCount;

                _dialogHelper.ShowMessageBox(StringResources.Information, $"Do you want to export {totalCount} row(s)?", MessageDialogType.YesNo, async d =>
                {
                    // Any answer other than Yes cancels the export without writing a file.
                    if (d != MessageBoxResult.Yes)
                        return;

                    if (selectedModels?.Count > 0)
                    {
                        // Uses the grid's current sort, or payment date descending when no sort is
                        // set, so the exported rows follow a known order.
                        var fileExportResult = await _reportService.ExportMultiplePaymentSummaryReportAsync(selectedModels, Filter.Sorting?.FieldName ?? "PaymentDate", Filter.Sorting?.GetSortType() ?? OMS.Models.Shared.Enums.SortType.Descending);

                        // Appends the current date as month.day.year and a 32-hex-digit Guid with
                        // no hyphens, so each export gets a different file name.
                        fileExportModel.FileName = $"{fileExportModel.FileName}_{DateTime.Now:MM.dd.yyyy}_{Guid.NewGuid():N}";

                        await fileExportModel.ExportToExcelAsync(fileExportResult, Messenger, true);
                    }
                    else
                    {
                        // The suggested name follows the same pattern as the other branch plus the
                        // extension; overwrite confirmation is turned off.
                        var saveDialog = new SaveFileDialog
                        {
                            FileName = $"{fileExportModel.FileName}_{DateTime.Now:MM.dd.yyyy}_{Guid.NewGuid():N}.{fileExportModel.Extension}",
                            Filter = "xlsx|*.xlsx",
                            FilterIndex = 0,
                            OverwritePrompt = false
                        };

                        // Cancelling the dialog ends the export with nothing written.
                        if (saveDialog.ShowDialog() != true)
                            return;

                        // The stream is disposed when the callback ends, after the service has
                        // finished writing the report into it.
                        await using var stream = saveDialog.OpenFile();
                        await _reportService.ExportPaymentSummaryReportToStreamAsync(stream, Filter, FileExtensionType.Xls);
                    }

                });
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Dispatches on the linked document's type. An invoice or a customer credit opens its
        /// quick view panel and hides the other two panels, so only one shows at a time. A payment
        /// records its Id in ViewParams and opens the transaction screen. Any other type, or null,
        /// does nothing.
        /// </summary>
        private void OpenOrder(INameModel obj)
        {
            if (obj is null)
                return;

            if (obj.BusinessObjectType == BusinessObjectType.Invoice)
            {
                InvoiceQuickViewDetailedPanel.Show(obj.Id);
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            if (obj.BusinessObjectType == BusinessObjectType.CustomerCredit)
            {
                CustomerCreditQuickViewDetailedPanel.Show(obj.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            if (obj.BusinessObjectType == BusinessObjectType.Payment)
            {
                ViewParams["Id"] = obj.Id;
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, obj.Id);
            }
        }

        /// <summary>
        /// Paged user lookup. It turns the generic search into a UserFilter with name, Skip and
        /// Take. Users with the Shipping role are limited to their own warehouse when one is set.
        /// Paging then follows the same replace-or-append rule as the other searches.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var nameFilter = filter.GetNameFilter();

            var loadFilter = new UserFilter()
            {
                Name = nameFilter.Name,
                Skip = nameFilter.Skip,
                Take = nameFilter.Take
            };

            // Without a warehouse on the current user, a Shipping user gets the same unrestricted
            // search as everyone else.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Shipping))
            {
                var warehouseId = _securityManager.CurrentUser?.WarehouseId;
                if (warehouseId.HasValue)
                {
                    loadFilter.WarehouseId = warehouseId.Value;
                }
            }

            var users = await _userService.Search(loadFilter);

            // Materializes the result once, reusing it directly when it is already an array, so
            // the append and the Any check do not enumerate the service result twice.
            var userList = users as UserModel[] ?? users.ToArray();

            if (filter.Skip == 0)
                Users = new ObservableRangeCollection<UserModel>(userList);
            else
                Users.AddRange(userList);

            return userList.Any();
        }

        #endregion
    }
}
