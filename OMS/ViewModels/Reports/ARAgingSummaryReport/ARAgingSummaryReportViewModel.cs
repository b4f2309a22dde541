/*
 * Drives an accounts-receivable aging summary screen. It copies on-screen choices into an
 * ARSummaryFilter, loads customer rows and report-wide totals through the report service, and runs
 * detail, payment, statement, print and export actions for the focused or ticked rows. Rows whose
 * model is a parent become collapsed group headers. Their descendants are fetched on demand,
 * either one header at a time or all headers in one batch, then flattened into child rows plus
 * synthetic "other" and total rows inserted right after the header. Expansion state lives in each
 * row's IsGroupExpanded, IsVisible and GroupChildren and in the screen-wide _isAllExpanded flag,
 * which ActionAfterLoad reads after every load.
 */
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.ARSummary;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers;
using OMS.View.Email.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Managers.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.ARAgingSummaryReport
{
    public partial class ARAgingSummaryReportViewModel : BaseSalesRepReportViewModel<ARSummaryInfoDto, ARSummaryFilter, ARAgingSummaryReportItemViewModel>
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly OpenBalancePrintManager _openBalancePrintManager;
        private readonly CustomerStatementsPrintManager _customerStatementsPrintManager;

        /// <summary>
        /// The container hands in this panel instance. InitializeInternal initializes it and only
        /// then publishes it through BulkCreateStatementsPanel, so that property stays null until
        /// initialization has finished.
        /// </summary>
        private readonly BulkCreateCustomerStatementDetailedPanelViewModel _bulkCreateStatementsPanel;

        private string _customerName;
        private bool _onlyOpenBalance;
        private bool _excludeInReviewInvoicesFromPaymentTransactions;
        private bool _includeProformaInvoices;
        private bool _includeInReviewInvoices;

        /// <summary>
        /// Company-setting defaults read in InitializeInternal. ClearFilter restores the two
        /// include options from these values rather than setting them to false.
        /// </summary>
        private bool _includeProformaInvoicesDefault;
        private bool _includeInReviewInvoicesDefault;

        /// <summary>
        /// Report-wide totals copied from the totals call in RefreshCounters. They are not summed
        /// from the loaded rows, so they also cover rows that are not loaded or are hidden.
        /// </summary>
        private decimal _currentTotal;
        private decimal _totalBalance31;
        private decimal _totalBalance50;
        private decimal _totalBalance60;
        private decimal _totalBalance80;
        private decimal _totalBalance90;
        private decimal _totalBalanceOver90;
        private decimal _total;
        /// <summary>
        /// Backing fields of read-only counters. RefreshCounters writes them directly and raises
        /// their notifications itself, because the properties have no setters.
        /// </summary>
        private int _credits;
        private int _customersWithBalance;
        private int _pastDueCustomers;
        private decimal _averageBalance;
        /// <summary>
        /// Taken from the incoming filter in InitViewParamsInternal and applied in
        /// InitializeInternal, once the sales rep and customer type lists they are matched against
        /// have been loaded.
        /// </summary>
        private IList<long> _initSalesRepIds;
        private IList<long> _initCustomerTypeIds;
        private string _initCustomerName;
        /// <summary>
        /// Cached result of SelectionChanged: true only when every row is ticked.
        /// </summary>
        private bool _selectAll;
        private bool _excludeInActiveCustomers;

        /// <summary>
        /// Open balance total from the totals call. It is kept apart from Total, which
        /// RefreshCounters recomputes from the bucket amounts.
        /// </summary>
        private decimal _totalOpenBalance;

        /// <summary>
        /// Aging buckets the query includes. ApplySearchParams sends them to the server, and
        /// ClearFilter resets all seven to true.
        /// </summary>
        private bool _showBalance31;
        private bool _showBalance50;
        private bool _showBalance60;
        private bool _showBalance80;
        private bool _showBalance90;
        private bool _showBalanceOver90;

        private bool _showCurrent;

        /// <summary>
        /// As-of date. It is null until InitializeInternal sets it to today, unless a dashboard
        /// link has already supplied one.
        /// </summary>
        private DateTime? _dateTo;
        /// <summary>
        /// CustomerTypes holds the loaded types plus a pseudo type with Id -1 appended in
        /// InitializeInternal. The two selected lists feed the type and warehouse id filters.
        /// </summary>
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        // ===== Aging Quick-Filters =====
        private bool _showOnlyPastDue;
        /// <summary>
        /// The quick-filter setters only store and notify. Their values reach the query through
        /// ApplySearchParams on the next search.
        /// </summary>
        private bool _showOnlyCreditBalances;
        private bool _showOverThreshold;
        /// <summary>
        /// Cancellation source of the expand-all run in progress, or null when none is running. A
        /// new run cancels it, so an older batch fetch cannot insert its rows late.
        /// </summary>
        private System.Threading.CancellationTokenSource _expandAllCts;
        /// <summary>
        /// Threshold for the Over Threshold quick filter. It starts at 10000, and ClearFilter puts
        /// it back to that value.
        /// </summary>
        private decimal _overThresholdAmount = DefaultOverThresholdAmount;
        private const decimal DefaultOverThresholdAmount = 10000m;

        public ARAgingSummaryReportViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            CompanySettingsProvider companySettingsProvider,
            ReportDataSourceService service,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            NavigationExplorer navigationExplorer,
            CustomerService customerService,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            CustomerTypeService customerTypeService,
            WarehouseService warehouseService,
            DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            UserService userService,
            BulkCreateCustomerStatementDetailedPanelViewModel bulkCreateStatementsPanel,
            OpenBalancePrintManager openBalancePrintManager,
            CustomerStatementsPrintManager customerStatementsPrintManager)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager,
                   eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel,
                   userService, navigationExplorer)
        {
            _companySettingsProvider = companySettingsProvider;
            _reportService = service;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _customerTypeService = customerTypeService;
            _warehouseService = warehouseService;
            _openBalancePrintManager = openBalancePrintManager;
            _customerStatementsPrintManager = customerStatementsPrintManager;
            _bulkCreateStatementsPanel = bulkCreateStatementsPanel;
            ColumnSelector = columnSelector;
        }

        #region Props

        public SimpleAsyncDelegateCommand OpenDetailReportCommand => GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReportAsync);
        public DelegateCommand OpenCustomersListCommand => GetCommand(() => OpenCustomersListCommand, OpenCustomersList);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);
        public SimpleAsyncDelegateCommand OpenCurrentDetailCommand => GetAsyncCommand(() => OpenCurrentDetailCommand, OpenCurrentDetailAsync);
        public SimpleAsyncDelegateCommand OpenDetail31Command => GetAsyncCommand(() => OpenDetail31Command, OpenDetail31Async);
        public SimpleAsyncDelegateCommand OpenDetail50Command => GetAsyncCommand(() => OpenDetail50Command, OpenDetail50Async);
        public SimpleAsyncDelegateCommand OpenDetail60Command => GetAsyncCommand(() => OpenDetail60Command, OpenDetail60Async);
        public SimpleAsyncDelegateCommand OpenDetail80Command => GetAsyncCommand(() => OpenDetail80Command, OpenDetail80Async);
        public SimpleAsyncDelegateCommand OpenDetail90Command => GetAsyncCommand(() => OpenDetail90Command, OpenDetail90Async);
        public SimpleAsyncDelegateCommand OpenDetailOver90Command => GetAsyncCommand(() => OpenDetailOver90Command, OpenDetailOver90Async);
        /// <summary>
        /// The print and both download commands share CanDownload. They are enabled only with a
        /// ticked row that has an Id, or a focused row with an Id, and GetSelectedItems relies on
        /// that guarantee.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCustomerBalanceCommand => GetAsyncCommand(() => PrintCustomerBalanceCommand, PrintCustomerBalance, CanDownload);
        public SimpleAsyncDelegateCommand DownloadStatementsCommand => GetAsyncCommand(() => DownloadStatementsCommand, DownloadStatements, CanDownload);
        public SimpleAsyncDelegateCommand DownloadBulkStatementsCommand => GetAsyncCommand(() => DownloadBulkStatementsCommand, DownloadBulkStatements, CanDownload);

        /// <summary>
        /// This command has no can-execute check. With nothing ticked it shows the panel with an
        /// empty order list.
        /// </summary>
        public DelegateCommand CreateBulkStatementsCommand => GetCommand(() => CreateBulkStatementsCommand, CreateBulkStatements);

        /// <summary>
        /// Each bucket command shows exactly the named bucket and reloads. SelectAllAging turns all
        /// seven buckets back on.
        /// </summary>
        public SimpleAsyncDelegateCommand SelectAllAgingCommand => GetAsyncCommand(() => SelectAllAgingCommand, SelectAllAgingAsync);
        public SimpleAsyncDelegateCommand SelectCurrentCommand => GetAsyncCommand(() => SelectCurrentCommand, () => SelectSingleAgingAsync(current: true));
        public SimpleAsyncDelegateCommand SelectBalance31Command => GetAsyncCommand(() => SelectBalance31Command, () => SelectSingleAgingAsync(balance31: true));
        public SimpleAsyncDelegateCommand SelectBalance50Command => GetAsyncCommand(() => SelectBalance50Command, () => SelectSingleAgingAsync(balance50: true));
        public SimpleAsyncDelegateCommand SelectBalance60Command => GetAsyncCommand(() => SelectBalance60Command, () => SelectSingleAgingAsync(balance60: true));
        public SimpleAsyncDelegateCommand SelectBalance80Command => GetAsyncCommand(() => SelectBalance80Command, () => SelectSingleAgingAsync(balance80: true));
        public SimpleAsyncDelegateCommand SelectBalance90Command => GetAsyncCommand(() => SelectBalance90Command, () => SelectSingleAgingAsync(balance90: true));
        public SimpleAsyncDelegateCommand SelectBalanceOver90Command => GetAsyncCommand(() => SelectBalanceOver90Command, () => SelectSingleAgingAsync(balanceOver90: true));

        // Toggle Past Due / Credit Balances filter commands
        public DelegateCommand ToggleCreditFilterCommand => GetCommand(() => ToggleCreditFilterCommand, () => ShowOnlyCreditBalances = !ShowOnlyCreditBalances);
        /// <summary>
        /// Both toggles only flip the flag. The new value is sent with the next search through
        /// ApplySearchParams.
        /// </summary>
        public DelegateCommand TogglePastDueFilterCommand => GetCommand(() => TogglePastDueFilterCommand, () => ShowOnlyPastDue = !ShowOnlyPastDue);

        /// <summary>
        /// Takes the clicked row as its parameter. ToggleGroupExpansion ignores null and any row
        /// that is not a group header.
        /// </summary>
        public AsyncDelegateCommand<ARAgingSummaryReportItemViewModel> ToggleGroupCommand =>
            GetAsyncCommand<AsyncDelegateCommand<ARAgingSummaryReportItemViewModel>, ARAgingSummaryReportItemViewModel>(() => ToggleGroupCommand, ToggleGroupExpansion);
        /// <summary>
        /// Enabled through CanAcceptPayment, which requires a focused row with an Id and a positive
        /// open balance.
        /// </summary>
        public DelegateCommand AcceptPaymentCommand => GetCommand(() => AcceptPaymentCommand, AcceptPayment, CanAcceptPayment);

        /// <summary>
        /// Stays null until InitializeInternal has initialized the panel and assigned it here.
        /// </summary>
        public BulkCreateCustomerStatementDetailedPanelViewModel BulkCreateStatementsPanel { get; set; }

        public DateTime? DateTo { get => _dateTo; set { _dateTo = value; RaisePropertyChanged(() => DateTo); } }
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }
        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); } }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }
        public string CustomerName { get => _customerName; set { _customerName = value; RaisePropertyChanged(() => CustomerName); } }
        public bool OnlyOpenBalance { get => _onlyOpenBalance; set { _onlyOpenBalance = value; RaisePropertyChanged(() => OnlyOpenBalance); } }
        public bool ExcludeInReviewInvoicesFromPaymentTransactions { get => _excludeInReviewInvoicesFromPaymentTransactions; set { _excludeInReviewInvoicesFromPaymentTransactions = value; RaisePropertyChanged(() => ExcludeInReviewInvoicesFromPaymentTransactions); } }
        public bool IncludeProformaInvoices { get => _includeProformaInvoices; set { _includeProformaInvoices = value; RaisePropertyChanged(() => IncludeProformaInvoices); } }
        public bool IncludeInReviewInvoices { get => _includeInReviewInvoices; set { _includeInReviewInvoices = value; RaisePropertyChanged(() => IncludeInReviewInvoices); } }
        public bool ExcludeInActiveCustomers { get => _excludeInActiveCustomers; set { _excludeInActiveCustomers = value; RaisePropertyChanged(() => ExcludeInActiveCustomers); } }
        public bool ShowCurrent { get => _showCurrent; set { _showCurrent = value; RaisePropertyChanged(() => ShowCurrent); } }
        public bool ShowBalance31 { get => _showBalance31; set { _showBalance31 = value; RaisePropertyChanged(() => ShowBalance31); } }
        public bool ShowBalance50 { get => _showBalance50; set { _showBalance50 = value; RaisePropertyChanged(() => ShowBalance50); } }
        public bool ShowBalance60 { get => _showBalance60; set { _showBalance60 = value; RaisePropertyChanged(() => ShowBalance60); } }
        public bool ShowBalance80 { get => _showBalance80; set { _showBalance80 = value; RaisePropertyChanged(() => ShowBalance80); } }
        public bool ShowBalance90 { get => _showBalance90; set { _showBalance90 = value; RaisePropertyChanged(() => ShowBalance90); } }
        public bool ShowBalanceOver90 { get => _showBalanceOver90; set { _showBalanceOver90 = value; RaisePropertyChanged(() => ShowBalanceOver90); } }

        public decimal TotalOpenBalance { get => _totalOpenBalance; set { _totalOpenBalance = value; RaisePropertyChanged(() => TotalOpenBalance); } }
        public decimal CurrentTotal { get => _currentTotal; set { _currentTotal = value; RaisePropertyChanged(() => CurrentTotal); } }
        public decimal TotalBalance31 { get => _totalBalance31; set { _totalBalance31 = value; RaisePropertyChanged(() => TotalBalance31); } }
        public decimal TotalBalance50 { get => _totalBalance50; set { _totalBalance50 = value; RaisePropertyChanged(() => TotalBalance50); } }
        public decimal TotalBalance60 { get => _totalBalance60; set { _totalBalance60 = value; RaisePropertyChanged(() => TotalBalance60); } }
        public decimal TotalBalance80 { get => _totalBalance80; set { _totalBalance80 = value; RaisePropertyChanged(() => TotalBalance80); } }
        public decimal TotalBalance90 { get => _totalBalance90; set { _totalBalance90 = value; RaisePropertyChanged(() => TotalBalance90); } }
        public decimal TotalBalanceOver90 { get => _totalBalanceOver90; set { _totalBalanceOver90 = value; RaisePropertyChanged(() => TotalBalanceOver90); } }
        public decimal Total { get => _total; set { _total = value; RaisePropertyChanged(() => Total); } }

        /// <summary>
        /// Sum of the six past-due bucket totals, excluding Current. It has no setter and raises
        /// nothing on its own; RefreshCounters raises it after the bucket totals change. Example:
        /// TotalBalance31 = 200 and TotalBalanceOver90 = 50, with the others 0, give 250.
        /// </summary>
        public decimal TotalPastDue =>
            _totalBalance31 +
            _totalBalance50 +
            _totalBalance60 +
            _totalBalance80 +
            _totalBalance90 +
            _totalBalanceOver90;

        /// <summary>
        /// Read-only counters filled only by RefreshCounters from the totals call.
        /// </summary>
        public int Credits => _credits;
        public int CustomersWithBalance => _customersWithBalance;
        public int PastDueCustomers => _pastDueCustomers;
        public decimal AverageBalance => _averageBalance;

        public bool ShowOnlyPastDue { get => _showOnlyPastDue; set { _showOnlyPastDue = value; RaisePropertyChanged(() => ShowOnlyPastDue); } }
        public bool ShowOnlyCreditBalances { get => _showOnlyCreditBalances; set { _showOnlyCreditBalances = value; RaisePropertyChanged(() => ShowOnlyCreditBalances); } }
        public bool ShowOverThreshold { get => _showOverThreshold; set { _showOverThreshold = value; RaisePropertyChanged(() => ShowOverThreshold); } }
        public decimal OverThresholdAmount { get => _overThresholdAmount; set { _overThresholdAmount = value; RaisePropertyChanged(() => OverThresholdAmount); } }

        // Re-queries the data with the entered threshold amount while the Over Threshold filter is on.
        public SimpleAsyncDelegateCommand ApplyThresholdCommand => GetAsyncCommand(() => ApplyThresholdCommand, async () =>
        {
            // With the filter off, the entered amount is only stored. It goes out with the next
            // search that runs with ShowOverThreshold on.
            if (_showOverThreshold)
                await RefreshData();
        });

        /// <summary>
        /// Set from the "IsSalesAgingReport" view parameter and passed on in every filter built by
        /// ApplySearchParams.
        /// </summary>
        public bool IsSalesAgingReport { get; set; }
        /// <summary>
        /// These auto-properties raise nothing themselves, which is why InitializeInternal notifies
        /// ShowCustomerDisplayName by hand after setting it.
        /// </summary>
        public bool ShowCustomerDisplayName { get; set; }
        public bool ShowCustomerDisplayNameOnReports { get; set; }

        /// <summary>
        /// Screen-wide expansion state. ActionAfterLoad expands all headers while it is true,
        /// ToggleGroupExpansion recomputes it after each toggle, and ClearFilter sets it back to
        /// true.
        /// </summary>
        private bool _isAllExpanded = true;

        public bool IsAllExpanded => _isAllExpanded;

        public bool SelectAll => _selectAll;

        #endregion

        /// <summary>
        /// Recomputes SelectAll after a tick changes, then refreshes command enablement so the
        /// download commands follow the new selection. With no rows at all, All returns true, so
        /// SelectAll reads true on an empty list.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a new Guid on each call, so no two calls ever produce the same id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

        #region Methods

        /// <summary>
        /// Reads the values passed in by the screen that opened this one. Only when an
        /// ARSummaryFilter arrives under "InputFilterParams" are the initial reps, types and name
        /// kept and the bucket flags copied; otherwise they are left untouched here.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            IsSalesAgingReport = ViewParams.Get<bool>("IsSalesAgingReport");

            if (ViewParams.HasValue<ARSummaryFilter>("InputFilterParams"))
            {
                var filter = ViewParams.Get<ARSummaryFilter>("InputFilterParams");
                // A sales rep's dashboard link hands the rep in the filter and the as-of date as "InputModel".
                _initSalesRepIds = filter.SalesRepIds;
                // The date comes from a separate "InputModel" entry. When that entry is absent,
                // DateTo becomes null and InitializeInternal later fills in today.
                DateTo = ViewParams.Get<OMS.Shared.Common.DateRange.DateRange>("InputModel")?.EndDate;
                _initCustomerTypeIds = filter.CustomerTypeIds;
                _initCustomerName = filter.CustomerName;
                ShowCurrent = filter.ShowCurrent;
                ShowBalance31 = filter.ShowBalance31;
                ShowBalance50 = filter.ShowBalance50;
                ShowBalance60 = filter.ShowBalance60;
                ShowBalance80 = filter.ShowBalance80;
                ShowBalance90 = filter.ShowBalance90;
                ShowBalanceOver90 = filter.ShowBalanceOver90;
            }
        }

        /// <summary>
        /// Order matters here. The sales reps are loaded before the incoming rep ids are matched
        /// against them, the customer types before the incoming type ids, and
        /// base.InitializeInternal runs last, after all lookups and defaults are in place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            DateTo ??= DateTime.Today;

            await InitializeSalesRepsInternal();

            // Open-balance-only is turned on at every initialization, whatever the incoming filter
            // held.
            OnlyOpenBalance = true;

            // Incoming reps are applied only when the user may change the rep selection. Ids that
            // match no rep in SalesReps are dropped.
            if (_initSalesRepIds?.Any() == true && CanChangeSalesRep)
            {
                var salesReps = SalesReps
                    .WhereInBy(_initSalesRepIds, (salesRep, id) => salesRep.Id == id)
                    .ToList();

                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
            }

            if (!string.IsNullOrEmpty(_initCustomerName))
            {
                CustomerName = _initCustomerName;
            }

            var customerTypes = (await _customerTypeService.GetAll()).ToList();
            // The pseudo type with Id -1 can be picked like any other. ApplySearchParams skips
            // only null ids, so -1 is sent along with the real type ids.
            customerTypes.Add(new CustomerTypeDto
            {
                Id = -1,
                Name = "NO Customer Type"
            });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            // Incoming type ids that match nothing are dropped. A null or empty list leaves the
            // current selection untouched.
            if (_initCustomerTypeIds?.Count > 0)
            {
                var selectedTypes = CustomerTypes
                    .Where(x => x.Id.HasValue && _initCustomerTypeIds.Contains(x.Id.Value))
                    .ToList();
                SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedTypes);
            }

            var settings = await _companySettingsProvider.Get();
            // The backing fields are written directly, so no change notification is raised here.
            // The same values are kept as defaults for ClearFilter.
            _includeProformaInvoices = _includeProformaInvoicesDefault = settings.IncludeProformaInvoicesInCustomerBalance;
            _includeInReviewInvoices = _includeInReviewInvoicesDefault = settings.IncludeInReviewInvoicesInCustomerBalance;

            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnCustomerList;
            RaisePropertyChanged(() => ShowCustomerDisplayName);

            ShowCustomerDisplayNameOnReports = settings.ShowCustomerDisplayNameOnReports;
            await _bulkCreateStatementsPanel.Initialize();
            BulkCreateStatementsPanel = _bulkCreateStatementsPanel;

            // When ShowWarehouseTypeStoreInStoreDropdown is false, StoreInStore is passed to the
            // warehouse query; when it is true, null is passed.
            var warehouses = await _warehouseService.GetAllByAllocationType(
              !settings.ShowWarehouseTypeStoreInStoreDropdown ? (WarehouseAllocationType?)WarehouseAllocationType.StoreInStore : null);

            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Each DTO gets its own container-resolved row view model linked back to this screen. The
        /// Select is deferred, so every enumeration of the result resolves fresh instances.
        /// </summary>
        protected override IEnumerable<ARAgingSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<ARSummaryInfoDto> items)
        {
            return items.Select(x =>
            {
                var item = DependencyContainer.Resolve<ARAgingSummaryReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
        }

        /// <summary>
        /// Copies the bound properties into Filter after the base class has filled its part. A null
        /// selection list gives a null id list, not an empty one. Rows with a null Id are skipped,
        /// and warehouse ids are de-duplicated into an array: selected warehouses 3, 3 and one
        /// without an Id give [3].
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.DateTo = DateTo.CutFilterDate();
            Filter.CustomerName = CustomerName;
            Filter.OnlyOpenBalance = OnlyOpenBalance;
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypeIds = SelectedCustomerTypes?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
            Filter.ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions;
            Filter.IncludeProformaInvoices = IncludeProformaInvoices;
            Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
            Filter.ExcludeInActiveCustomers = ExcludeInActiveCustomers;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToArray();
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.ShowCurrent = ShowCurrent;
            Filter.ShowBalance31 = ShowBalance31;
            Filter.ShowBalance50 = ShowBalance50;
            Filter.ShowBalance60 = ShowBalance60;
            Filter.ShowBalance80 = ShowBalance80;
            Filter.ShowBalance90 = ShowBalance90;
            Filter.ShowBalanceOver90 = ShowBalanceOver90;

            Filter.ShowOnlyPastDue = ShowOnlyPastDue;
            Filter.ShowOnlyCreditBalances = ShowOnlyCreditBalances;
            Filter.ShowOverThreshold = ShowOverThreshold;
            Filter.OverThresholdAmount = OverThresholdAmount;
            Filter.IsSalesAgingReport = IsSalesAgingReport;
        }

        /// <summary>
        /// Resets every screen filter and the view state, then reloads. The quick-filter and
        /// expansion fields are written directly and then notified by hand in batches, instead of
        /// going through the setters.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();

            DateTo = null;
            CustomerName = null;
            OnlyOpenBalance = true;
            ExcludeInReviewInvoicesFromPaymentTransactions = false;
            // The first pair of assignments is overwritten right away by the company defaults
            // below, and the notifications are raised by hand.
            _includeProformaInvoices = false;
            _includeInReviewInvoices = false;
            _includeProformaInvoices = _includeProformaInvoicesDefault;
            _includeInReviewInvoices = _includeInReviewInvoicesDefault;
            RaisePropertyChanged(nameof(IncludeProformaInvoices));
            RaisePropertyChanged(nameof(IncludeInReviewInvoices));
            ExcludeInActiveCustomers = false;
            // All seven aging buckets are shown again, the same state SelectAllAgingAsync sets.
            ShowCurrent = true;
            ShowBalance31 = true;
            ShowBalance50 = true;
            ShowBalance60 = true;
            ShowBalance80 = true;
            ShowBalance90 = true;
            ShowBalanceOver90 = true;
            // New empty collections replace the selections, so ApplySearchParams sends empty id
            // lists rather than null.
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

            // Reset to default state (all expanded)
            _isAllExpanded = true;
            RaisePropertyChanged(nameof(IsAllExpanded));

            // Reset quick-filters
            _showOnlyPastDue = false;
            _showOnlyCreditBalances = false;
            _showOverThreshold = false;
            _overThresholdAmount = DefaultOverThresholdAmount;
            RaisePropertyChanged(nameof(ShowOnlyPastDue));
            RaisePropertyChanged(nameof(ShowOnlyCreditBalances));
            RaisePropertyChanged(nameof(ShowOverThreshold));
            RaisePropertyChanged(nameof(OverThresholdAmount));

            _selectAll = false; // reset select all
            RaisePropertyChanged(nameof(SelectAll));

            // The reload runs last, so every value it reads has already been reset.
            await RefreshData();
        }

        /// <summary>
        /// Loads report-wide totals for the current Filter. A null reply leaves all totals and
        /// counters as they were. Total is recomputed as the current amount plus the six buckets:
        /// current 100, TotalBalance31 50 and TotalBalanceOver90 25, with the rest 0, give Total
        /// 175 and TotalPastDue 75.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadARSummaryReportTotals(Filter);
            if (totals == null) return;

            TotalOpenBalance = totals.TotalBalance;
            // CurrentTotal takes TotalAmount, which is also the first term of Total below.
            CurrentTotal = totals.TotalAmount;
            TotalBalance31 = totals.TotalBalance31;
            TotalBalance50 = totals.TotalBalance50;
            TotalBalance60 = totals.TotalBalance60;
            TotalBalance80 = totals.TotalBalance80;
            TotalBalance90 = totals.TotalBalance90;
            TotalBalanceOver90 = totals.TotalBalanceOver90;
            Total = totals.TotalAmount + totals.TotalBalance31 + totals.TotalBalance50
                          + totals.TotalBalance60 + totals.TotalBalance80 + totals.TotalBalance90
                          + totals.TotalBalanceOver90;

            // These go to backing fields because the properties are read-only, so each
            // notification below must be raised by hand. Leaving one out would keep its binding
            // showing the old value.
            _credits = totals.Credits;
            _customersWithBalance = totals.CustomersWithBalance;
            _pastDueCustomers = totals.PastDueCustomers;
            _averageBalance = totals.AverageBalance;

            RaisePropertyChanged(nameof(TotalPastDue));
            RaisePropertyChanged(nameof(Credits));
            RaisePropertyChanged(nameof(CustomersWithBalance));
            RaisePropertyChanged(nameof(PastDueCustomers));
            RaisePropertyChanged(nameof(AverageBalance));
        }

        /// <summary>
        /// Builds the thirteen column entries in display order: customer, phone, both reps, open
        /// balance, current, the six aging buckets and total. They are handed to the column
        /// selector under the "ARAgingSummaryReportColumns" key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var customerColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            customerColumn.Map("Customer");
            columns.Add(customerColumn);

            var phoneColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            phoneColumn.Map("Phone");
            columns.Add(phoneColumn);

            var repColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            repColumn.Map("Rep");
            columns.Add(repColumn);

            var altRepColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            altRepColumn.Map("Alternative Rep");
            columns.Add(altRepColumn);

            var openBalanceColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            openBalanceColumn.Map("Open Balance");
            columns.Add(openBalanceColumn);

            var currentColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            currentColumn.Map("Current");
            columns.Add(currentColumn);

            var bal31Column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            bal31Column.Map("1 - 30 Days");
            columns.Add(bal31Column);

            var bal50Column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            bal50Column.Map("31 - 50 Days");
            columns.Add(bal50Column);

            var bal60Column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            bal60Column.Map("51 - 60 Days");
            columns.Add(bal60Column);

            var bal80Column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            bal80Column.Map("61 - 80 Days");
            columns.Add(bal80Column);

            var bal90Column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            bal90Column.Map("81 - 90 Days");
            columns.Add(bal90Column);

            var over90Column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            over90Column.Map("> 90 Days");
            columns.Add(over90Column);

            var totalColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalColumn.Map("Total");
            columns.Add(totalColumn);

            return await ColumnSelector.Init(columns, "ARAgingSummaryReportColumns", true);
        }

        /// <summary>
        /// Resets the tree state of every freshly mapped row: top level, collapsed and visible.
        /// Rows whose model has IsParent become group headers and all others standalone.
        /// GroupCustomerId is the row's own Id, or 0 without one. Because every header starts
        /// collapsed, ActionAfterLoad finds collapsed headers after each load and expands them
        /// again while _isAllExpanded is true.
        /// </summary>
        protected override async Task<bool> ActionAfterMapping(IList<ARAgingSummaryReportItemViewModel> items)
        {
            await base.ActionAfterMapping(items);

            foreach (var item in items)
            {
                // An IsParent of null counts as false, so such a row becomes standalone.
                var isGroupHeader = item.Model?.IsParent == true;
                item.RowType = isGroupHeader ? ARAgingRowType.GroupHeader : ARAgingRowType.Standalone;
                item.IndentLevel = 0;
                item.GroupCustomerId = item.Id ?? 0;
                item.IsGroupExpanded = false;
                item.IsVisible = true;
            }

            return true;
        }

        /// <summary>
        /// Depth-first walk that appends a node and its descendants to result in display order. A
        /// leaf goes out alone. A node with children is followed by its children sorted by name,
        /// each with its own subtree, then an optional "other" row and a total row. Rows missing
        /// from childrenMap never appear.
        /// </summary>
        private void FlattenNode(
            ARAgingSummaryReportItemViewModel node,
            Dictionary<long, List<ARAgingSummaryReportItemViewModel>> childrenMap,
            int indentLevel,
            List<ARAgingSummaryReportItemViewModel> result)
        {
            var nodeId = node.Id ?? 0;
            // A node counts as a group only when it has at least one child in the map. An empty
            // list entry makes it a leaf.
            var hasChildren = childrenMap.ContainsKey(nodeId) && childrenMap[nodeId].Count > 0;
            var name = node.CustomerName ?? "";

            if (!hasChildren)
            {
                // Leaf node: row type + push to result
                node.RowType = indentLevel == 0 ? ARAgingRowType.Standalone : ARAgingRowType.ChildOnly;
                node.IndentLevel = indentLevel;
                // Top-level leaves group under themselves. Nested leaves group under their model's
                // parent id, replacing the value the caller set just before the call, and under
                // their own id when ParentId is null.
                node.GroupCustomerId = indentLevel == 0 ? nodeId : (node.Model?.ParentId ?? nodeId);
                result.Add(node);
                return;
            }

            // Node with children: header + children + synthetic rows
            node.RowType = ARAgingRowType.GroupHeader;
            node.IndentLevel = indentLevel;
            node.IsGroupExpanded = true;
            node.GroupCustomerId = nodeId;
            node.GroupChildren = new List<ARAgingSummaryReportItemViewModel>();
            result.Add(node);

            // Index of the first row after the header. Everything appended from here on, including
            // children, nested subtrees and synthetic rows, is copied into the header's
            // GroupChildren at the end, so a nested header's rows also sit in its parent's list.
            var headerIndex = result.Count;

            // DFS into children ordered by name
            var children = childrenMap[nodeId]
                .OrderBy(c => c.CustomerName ?? "")
                .ToList();

            foreach (var child in children)
            {
                child.GroupCustomerId = nodeId;
                FlattenNode(child, childrenMap, indentLevel + 1, result);
            }

            // Compute "other" amount: node balance minus sum of children
            var childrenSum = children.Sum(c => c.Model?.CurrentBalance ?? 0m);
            // The "other" row holds the part of the node's balance not covered by its direct
            // children. Example: a node of 1000 with children of 600 and 300 gives an "other" row
            // of 100 one level deeper. Children summing to 1000 give no "other" row.
            var otherAmount = (node.Model?.CurrentBalance ?? 0m) - childrenSum;

            // Only CurrentBalance decides whether the "other" row appears. The bucket differences
            // are computed only in that case, so buckets that differ while the balances match
            // produce no row.
            if (otherAmount != 0m)
            {
                var otherAmountCur = (node.Model?.CurrentAmount ?? 0m) - children.Sum(c => c.Model?.CurrentAmount ?? 0m);
                var otherB31 = (node.Model?.Balance31 ?? 0m) - children.Sum(c => c.Model?.Balance31 ?? 0m);
                var otherB50 = (node.Model?.Balance50 ?? 0m) - children.Sum(c => c.Model?.Balance50 ?? 0m);
                var otherB60 = (node.Model?.Balance60 ?? 0m) - children.Sum(c => c.Model?.Balance60 ?? 0m);
                var otherB80 = (node.Model?.Balance80 ?? 0m) - children.Sum(c => c.Model?.Balance80 ?? 0m);
                var otherB90 = (node.Model?.Balance90 ?? 0m) - children.Sum(c => c.Model?.Balance90 ?? 0m);
                var otherBOver = (node.Model?.BalanceOver90 ?? 0m) - children.Sum(c => c.Model?.BalanceOver90 ?? 0m);

                var otherItem = CreateSyntheticItem(ARAgingRowType.ParentOther, name, otherAmount, indentLevel + 1, nodeId);
                otherItem.SetGroupBuckets(otherAmountCur, otherB31, otherB50, otherB60, otherB80, otherB90, otherBOver);
                result.Add(otherItem);
            }

            // Synthetic total row
            var totalCur = node.Model?.CurrentAmount;
            var totalB31 = node.Model?.Balance31;
            var totalB50 = node.Model?.Balance50;
            var totalB60 = node.Model?.Balance60;
            var totalB80 = node.Model?.Balance80;
            var totalB90 = node.Model?.Balance90;
            var totalBOver = node.Model?.BalanceOver90;

            // The total row copies the node's own amounts and sits at the node's indent, closing
            // the group.
            var totalItem = CreateSyntheticItem(ARAgingRowType.ParentTotal, name, node.Model?.CurrentBalance ?? 0m, indentLevel, nodeId);
            totalItem.SetGroupBuckets(totalCur, totalB31, totalB50, totalB60, totalB80, totalB90, totalBOver);
            result.Add(totalItem);

            // Populate GroupChildren with the rows added after the header
            for (int g = headerIndex; g < result.Count; g++)
                node.GroupChildren.Add(result[g]);
        }

        /// <summary>
        /// Makes a row that stands for no customer. It gets an empty model, and the display name
        /// and balance go into SyntheticName and SyntheticBalance. Callers set the bucket amounts
        /// afterwards with SetGroupBuckets.
        /// </summary>
        private ARAgingSummaryReportItemViewModel CreateSyntheticItem(ARAgingRowType rowType, string name, decimal balance, int indentLevel, long groupCustomerId)
        {
            var item = DependencyContainer.Resolve<ARAgingSummaryReportItemViewModel>();
            item.ParentViewModel = this;
            item.Model = new ARSummaryInfoDto();
            item.RowType = rowType;
            item.SyntheticName = name;
            item.SyntheticBalance = balance;
            item.IndentLevel = indentLevel;
            item.GroupCustomerId = groupCustomerId;
            return item;
        }

        /// <summary>
        /// Sweep-on-demand: fetch only the descendants of a single group header.
        /// </summary>
        private async Task LoadGroupChildrenAsync(ARAgingSummaryReportItemViewModel header)
        {
            // A header without an Id cannot be fetched, so it stays without GroupChildren.
            if (!header.Id.HasValue) return;

            // A deep copy is taken so that narrowing CustomerIds to this header does not alter the
            // screen's Filter used by later searches.
            var subFilter = Shared.Common.Extensions.ObjectExtensions.DeepClone(Filter);
            subFilter.CustomerIds = new List<long> { header.Id.Value };

            var descendantDtos = await _reportService.LoadARSummaryReportGroup(subFilter);
            // A null reply leaves GroupChildren null, so the load is tried again on a later
            // expand.
            if (descendantDtos == null) return;

            ApplyGroupChildren(header, descendantDtos);
        }

        // Attach the descendants to a group header and insert them into the live
        // Items collection right after the header
        private void ApplyGroupChildren(ARAgingSummaryReportItemViewModel header, IList<ARSummaryInfoDto> descendantDtos)
        {
            // The header's own row, if the reply contains it, is dropped so the header is not
            // listed as its own child.
            var childItems = descendantDtos
                .Where(d => d.Id != header.Id)
                .Select(d =>
                {
                    var vm = DependencyContainer.Resolve<ARAgingSummaryReportItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.Model = d;
                    return vm;
                })
                .ToList();

            // GroupChildren is set even when the header is no longer in Items; only the insertion
            // below is skipped in that case.
            var contents = BuildGroupContents(header, childItems);
            header.GroupChildren = contents;

            // Insert the rows right after the header row.
            var headerIndex = Items.IndexOf(header);
            if (headerIndex < 0) return;

            // Rows are inserted one after another: with the header at index 4 and three rows, they
            // land at 5, 6 and 7.
            for (int i = 0; i < contents.Count; i++)
                Items.Insert(headerIndex + 1 + i, contents[i]);
        }

        /// <summary>
        /// Same layout as FlattenNode's group branch, but for a header already in Items, so the
        /// header itself is not added. Its direct children and their subtrees come first, then the
        /// optional "other" row one level deeper, then the total row at the header's indent.
        /// </summary>
        private List<ARAgingSummaryReportItemViewModel> BuildGroupContents(
            ARAgingSummaryReportItemViewModel header,
            IList<ARAgingSummaryReportItemViewModel> descendants)
        {
            // Build child map
            var childrenMap = new Dictionary<long, List<ARAgingSummaryReportItemViewModel>>();
            foreach (var item in descendants)
            {
                // Rows without a ParentId are filed under 0. Only rows reachable from the header's
                // id through this map are placed; all others are left out.
                var pid = item.Model?.ParentId ?? 0;
                if (!childrenMap.ContainsKey(pid)) childrenMap[pid] = new List<ARAgingSummaryReportItemViewModel>();
                childrenMap[pid].Add(item);
            }

            var groupContents = new List<ARAgingSummaryReportItemViewModel>();

            var headerId = header.Id ?? 0;
            var headerIndent = header.IndentLevel;
            var headerName = header.CustomerName ?? "";

            // With no direct children the list is empty and the group holds only synthetic rows.
            // Example: a header balance of 500 with no descendants gives an "other" row of 500 and
            // a total row of 500.
            var directChildren = (childrenMap.ContainsKey(headerId) ? childrenMap[headerId] : new List<ARAgingSummaryReportItemViewModel>())
                .OrderBy(c => c.CustomerName ?? "")
                .ToList();

            foreach (var child in directChildren)
            {
                child.GroupCustomerId = headerId;
                FlattenNode(child, childrenMap, headerIndent + 1, groupContents);
            }

            var childrenSum = directChildren.Sum(c => c.Model?.CurrentBalance ?? 0m);
            var otherAmount = (header.Model?.CurrentBalance ?? 0m) - childrenSum;

            if (otherAmount != 0m)
            {
                var otherAmountCur = (header.Model?.CurrentAmount ?? 0m) - directChildren.Sum(c => c.Model?.CurrentAmount ?? 0m);
                var otherB31 = (header.Model?.Balance31 ?? 0m) - directChildren.Sum(c => c.Model?.Balance31 ?? 0m);
                var otherB50 = (header.Model?.Balance50 ?? 0m) - directChildren.Sum(c => c.Model?.Balance50 ?? 0m);
                var otherB60 = (header.Model?.Balance60 ?? 0m) - directChildren.Sum(c => c.Model?.Balance60 ?? 0m);
                var otherB80 = (header.Model?.Balance80 ?? 0m) - directChildren.Sum(c => c.Model?.Balance80 ?? 0m);
                var otherB90 = (header.Model?.Balance90 ?? 0m) - directChildren.Sum(c => c.Model?.Balance90 ?? 0m);
                var otherBOver = (header.Model?.BalanceOver90 ?? 0m) - directChildren.Sum(c => c.Model?.BalanceOver90 ?? 0m);

                var otherItem = CreateSyntheticItem(ARAgingRowType.ParentOther, headerName, otherAmount, headerIndent + 1, headerId);
                otherItem.SetGroupBuckets(otherAmountCur, otherB31, otherB50, otherB60, otherB80, otherB90, otherBOver);
                groupContents.Add(otherItem);
            }

            var totalCur = header.Model?.CurrentAmount;
            var totalB31 = header.Model?.Balance31;
            var totalB50 = header.Model?.Balance50;
            var totalB60 = header.Model?.Balance60;
            var totalB80 = header.Model?.Balance80;
            var totalB90 = header.Model?.Balance90;
            var totalBOver = header.Model?.BalanceOver90;

            var totalItem = CreateSyntheticItem(ARAgingRowType.ParentTotal, headerName, header.Model?.CurrentBalance ?? 0m, headerIndent, headerId);
            totalItem.SetGroupBuckets(totalCur, totalB31, totalB50, totalB60, totalB80, totalB90, totalBOver);
            groupContents.Add(totalItem);

            return groupContents;
        }

        // Set visibility recursively for all children
        private void SetChildrenVisibility(List<ARAgingSummaryReportItemViewModel> children, bool visible)
        {
            // Rows under a nested header are handled only when that header is itself expanded.
            // Under a collapsed nested header, rows keep their current visibility.
            foreach (var child in children)
            {
                child.IsVisible = visible;
                // Don't auto-expand nested groups when parent is expanded
                // User must manually expand nested groups
                if (child.RowType == ARAgingRowType.GroupHeader && child.GroupChildren != null && child.IsGroupExpanded)
                {
                    SetChildrenVisibility(child.GroupChildren, visible);
                }
            }
        }

        // Collapse all parent rows
        private void CollapseAll()
        {
            // Marks every header collapsed and leaves visible only top-level headers and
            // standalone rows, hiding child, "other" and total rows. GroupChildren are kept, so a
            // later expand needs no reload.
            foreach (var item in Items)
            {
                if (item.RowType == ARAgingRowType.GroupHeader)
                {
                    item.IsGroupExpanded = false;
                }
                item.IsVisible = item.IndentLevel == 0 && (item.RowType == ARAgingRowType.GroupHeader || item.RowType == ARAgingRowType.Standalone);
            }
        }

        #endregion

        #region Commands

        protected override async Task ActionAfterLoad(bool concat, IEnumerable<ARAgingSummaryReportItemViewModel> concatItems)
        {
            await base.ActionAfterLoad(concat, concatItems);

            // Only expand all if in "expanded" state
            // Check if any collapsed group headers exist
            var hasCollapsedHeaders = Items.Any(x => x.RowType == ARAgingRowType.GroupHeader && !x.IsGroupExpanded);

            // ActionAfterMapping leaves every header collapsed, so after a fresh load this check
            // is true whenever any header exists.
            if (_isAllExpanded && hasCollapsedHeaders)
            {
                await ExpandAllAsync();
            }
            // If _isAllExpanded = false, data stays collapsed
        }

        /// <summary>
        /// Expands every collapsed header. Headers whose descendants are not yet loaded are fetched
        /// together in one query, split by RootId and handed to ApplyGroupChildren. Then all
        /// collected headers are marked expanded and their rows shown. The token is checked after
        /// the fetch and again before expanding, so a run cancelled by a newer one stops without
        /// touching Items.
        /// </summary>
        private async Task ExpandAllAsync()
        {
            // Cancel any prior in-flight expand so superseded batch fetches don't insert
            // stale data after a new collapse/expand interaction.
            _expandAllCts?.Cancel();
            var cts = _expandAllCts = new System.Threading.CancellationTokenSource();
            var token = cts.Token;
            try
            {
                var headers = Items
                    .Where(x => x.RowType == ARAgingRowType.GroupHeader && !x.IsGroupExpanded)
                    .ToList();

                // Batch-fetch GroupChildren in ONE query instead of N per-header calls.
                var toLoad = headers.Where(h => h.GroupChildren == null && h.Id.HasValue).ToList();
                if (toLoad.Any())
                {
                    var batchFilter = Shared.Common.Extensions.ObjectExtensions.DeepClone(Filter);
                    batchFilter.CustomerIds = toLoad.Select(h => h.Id.Value).ToList();
                    var r = await _reportService.LoadARSummaryReportGroup(batchFilter);
                    if (token.IsCancellationRequested) return; // superseded — discard results
                    // Rows without a RootId are discarded. A header with no rows in the reply gets
                    // an empty list, so it still receives its synthetic rows.
                    var byRoot = (r ?? new List<ARSummaryInfoDto>())
                        .Where(d => d.RootId.HasValue)
                        .GroupBy(d => d.RootId.Value)
                        .ToDictionary(g => g.Key, g => (IList<ARSummaryInfoDto>)g.ToList());

                    foreach (var header in toLoad)
                    {
                        if (Items.IndexOf(header) < 0) continue; // row vanished — skip
                        var descendants = byRoot.TryGetValue(header.Id.Value, out var d) ? d : new List<ARSummaryInfoDto>();
                        ApplyGroupChildren(header, descendants);
                    }
                }

                if (token.IsCancellationRequested) return;
                // Headers that already had GroupChildren were skipped by the fetch but are
                // expanded here as well.
                foreach (var header in headers)
                {
                    if (Items.IndexOf(header) < 0) continue; // row vanished — skip
                    header.IsGroupExpanded = true;
                    if (header.GroupChildren != null)
                        SetChildrenVisibility(header.GroupChildren, true);
                }
            }
            finally
            {
                // Clear only our own registration; a newer expand may have replaced it.
                if (ReferenceEquals(_expandAllCts, cts))
                    _expandAllCts = null;
            }
        }

        /// <summary>
        /// Opens the detail report with all seven aging buckets on.
        /// </summary>
        private async Task OpenDetailReportAsync()
        {
            await OpenDetailWithAgingAsync(true, true, true, true, true, true, true);
        }

        /// <summary>
        /// Does nothing without a focused row. The name and phone are passed through ViewParams
        /// under these exact keys before navigating.
        /// </summary>
        private void OpenCustomersList()
        {
            if (SelectedModel == null)
                return;
            ViewParams[@"OpenCustomerListName"] = SelectedModel.CustomerName;
            ViewParams[@"OpenCustomerLisPhone"] = SelectedModel.Phone;
            _navigationExplorer.ShowCustomerList();
        }


        /// <summary>
        /// Each of these opens the detail report limited to a single aging bucket.
        /// </summary>
        private async Task OpenCurrentDetailAsync()
        {
            await OpenDetailWithAgingAsync(showCurrent: true);
        }

        private async Task OpenDetail31Async()
        {
            await OpenDetailWithAgingAsync(showBalance31: true);
        }

        private async Task OpenDetail50Async()
        {
            await OpenDetailWithAgingAsync(showBalance50: true);
        }

        private async Task OpenDetail60Async()
        {
            await OpenDetailWithAgingAsync(showBalance60: true);
        }

        private async Task OpenDetail80Async()
        {
            await OpenDetailWithAgingAsync(showBalance80: true);
        }

        private async Task OpenDetail90Async()
        {
            await OpenDetailWithAgingAsync(showBalance90: true);
        }

        private async Task OpenDetailOver90Async()
        {
            await OpenDetailWithAgingAsync(showBalanceOver90: true);
        }

        /// <summary>
        /// Builds the customer balance detail filter for the focused row and navigates. Rep, type
        /// and warehouse ids come from Filter as last applied, while the date and invoice options
        /// come from the current screen properties. A row with no Id uses its GroupCustomerId
        /// instead.
        /// </summary>
        private async Task OpenDetailWithAgingAsync(bool showCurrent = false, bool showBalance31 = false, bool showBalance50 = false,
            bool showBalance60 = false, bool showBalance80 = false, bool showBalance90 = false, bool showBalanceOver90 = false)
        {
            if (SelectedModel == null)
                return;
            var id = SelectedModel.Id ?? SelectedModel.GroupCustomerId;
            // Alternative reps come from the focused row, not from the screen selection. An empty
            // set gives an empty list.
            var inputParams = new CustomerBalanceDetailFilter
            {
                DateTo = DateTo.CutFilterDate(),
                CustomerId = id,
                SalesRepIds = Filter.SalesRepIds,
                CustomerTypeIds = Filter.CustomerTypeIds,
                WarehouseIds = Filter.WarehouseIds,
                OpenBalanceOnly = OnlyOpenBalance,
                ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions,
                IncludeInReviewInvoices = IncludeInReviewInvoices,
                IncludeProformaInvoices = IncludeProformaInvoices,
                ShowCurrent = showCurrent,
                ShowBalance31 = showBalance31,
                ShowBalance50 = showBalance50,
                ShowBalance60 = showBalance60,
                ShowBalance80 = showBalance80,
                ShowBalance90 = showBalance90,
                ShowBalanceOver90 = showBalanceOver90,
                AltSalesRepIds = SelectedModel.AltSalesReps.IsEmpty()
                  ? new List<long>()
                  : SelectedModel.AltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList()
            };

            ViewParams["InputFilterParams"] = inputParams;

            // For example, a focused row with Id 57 loads customer 57 into "InputModel". With an
            // id of 0 or less, no customer is loaded and "InputModel" is not written.
            if (id > 0)
            {
                var customer = await _customerService.LoadById((long)id, false, false);
                ViewParams["InputModel"] = customer;
            }

            // Written on every call, so the detail screen always receives false here.
            ViewParams["IsCollectionReport"] = false;
            _navigationExplorer.ShowCustomerBalanceDetail();
        }

        #endregion

        /// <summary>
        /// The file dialog comes first, so cancelling it runs no query. ApplySearchParams then
        /// brings Filter in line with the screen, so the export reflects the current choices even
        /// before a search has run. Both streams are disposed by await using when the method ends.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            var saveFileDialog = new SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "ARAgingSummaryReport" };
            if (saveFileDialog.ShowDialog() != true)
                return;

            ApplySearchParams();
            await using var spreadsheet = await _reportService.BuildARAgingSummaryExcelReport(Filter);
            await using var stream = System.IO.File.Create(saveFileDialog.FileName);
            await spreadsheet.CopyToAsync(stream);
        }

        /// <summary>
        /// Statements and balances are made for the ticked customers, or for the focused one when
        /// none is ticked.
        /// </summary>
        private bool CanDownload()
        {
            // A ticked row counts only when it has an Id.
            return Items.Any(x => x.Selected && x.Id != null) || SelectedModel?.Id != null;
        }

        /// <summary>
        /// Open sales orders are excluded, and the in-review option follows the screen setting.
        /// </summary>
        private async Task PrintCustomerBalance()
        {
            await _openBalancePrintManager.PrintOpenBalanceReportByIds(GetSelectedItems(), includeOpenSo: false, IncludeInReviewInvoices);
        }

        /// <summary>
        /// Both download commands build the same statement model and differ only in the print
        /// manager method they call.
        /// </summary>
        private async Task DownloadStatements()
        {
            await _customerStatementsPrintManager.SaveStatementsReportAndOpenFolder(GetCreateCustomerStatementModel());
        }

        private async Task DownloadBulkStatements()
        {
            await _customerStatementsPrintManager.SaveBulkStatementsReportAndOpenFolder(GetCreateCustomerStatementModel());
        }

        /// <summary>
        /// Only ticked rows of real customers are included; the invoice inclusion options are
        /// passed on so the statements match the balances shown on this screen.
        /// </summary>
        private void CreateBulkStatements()
        {
            var orders = Items
                .Where(x => x.Id != null && x.Selected)
                .Select(x => new BulkSendEmailOrderModel
                {
                    OwnerId = x.Id.Value,
                    OwnerName = x.CustomerName
                }).ToList();

            var createStatements = new Customer.CustomerTransaction.BulkCreateStatementsInputModel
            {
                ObjectType = BusinessObjectType.CustomerStatement,
                Orders = orders,
                IncludeProformaInvoices = IncludeProformaInvoices,
                IncludeInReviewInvoices = IncludeInReviewInvoices
            };

            // Relies on InitializeInternal having assigned BulkCreateStatementsPanel.
            BulkCreateStatementsPanel.Show(createStatements);
        }

        /// <summary>
        /// Shows every aging bucket again and reloads.
        /// </summary>
        private async Task SelectAllAgingAsync()
        {
            await SelectSingleAgingAsync(true, true, true, true, true, true, true);
        }

        /// <summary>
        /// Shows only the buckets asked for and reloads.
        /// </summary>
        private async Task SelectSingleAgingAsync(bool current = false, bool balance31 = false, bool balance50 = false,
            bool balance60 = false, bool balance80 = false, bool balance90 = false, bool balanceOver90 = false)
        {
            // Each setter notifies separately, and the reload runs once after all seven flags are
            // set.
            ShowCurrent = current;
            ShowBalance31 = balance31;
            ShowBalance50 = balance50;
            ShowBalance60 = balance60;
            ShowBalance80 = balance80;
            ShowBalance90 = balance90;
            ShowBalanceOver90 = balanceOver90;

            await RefreshData();
        }

        /// <summary>
        /// Expands or collapses one group header. The header's descendants are loaded on its first
        /// expand; a collapse hides every row of the group and keeps them for a later expand.
        /// </summary>
        private async Task ToggleGroupExpansion(ARAgingSummaryReportItemViewModel groupHeader)
        {
            // Clicks on child, synthetic or standalone rows are ignored.
            if (groupHeader == null || groupHeader.RowType != ARAgingRowType.GroupHeader)
                return;

            var expanded = !groupHeader.IsGroupExpanded;

            // Descendants load only on the first expand. If the load yields nothing, the header is
            // still marked expanded with no rows shown, and the load is tried again on the expand
            // after the next collapse.
            if (expanded && groupHeader.GroupChildren == null)
            {
                await LoadGroupChildrenAsync(groupHeader);
            }

            groupHeader.IsGroupExpanded = expanded;

            if (groupHeader.GroupChildren != null)
            {
                SetChildrenVisibility(groupHeader.GroupChildren, expanded);
            }

            // The header's amounts show only while it is collapsed.
            groupHeader.RaisePropertiesChanged();

            // Over a list with no headers, All returns true, so IsAllExpanded then reads true.
            _isAllExpanded = Items.Where(x => x.RowType == ARAgingRowType.GroupHeader).All(x => x.IsGroupExpanded);
            RaisePropertyChanged(nameof(IsAllExpanded));
        }

        /// <summary>
        /// Opens the bulk invoice payment of the focused customer.
        /// </summary>
        private void AcceptPayment()
        {
            // The customer is passed under "Id" as a CustomerShortDto. CanAcceptPayment ensures
            // SelectedModel and its Id exist when the command runs.
            ViewParams["Id"] = new CustomerShortDto
            {
                Id = SelectedModel.Id,
                Name = SelectedModel.CustomerName
            };

            _navigationExplorer.ShowInvoiceBulkPayments();
        }

        /// <summary>
        /// A payment is taken for a real customer row with a balance to pay.
        /// </summary>
        private bool CanAcceptPayment()
        {
            // A zero or negative open balance keeps the command disabled.
            return SelectedModel?.Id != null && SelectedModel.OpenBalance > 0;
        }

        /// <summary>
        /// Statements cover open items only and are dated today, with the same invoice inclusion
        /// options as the balances on screen.
        /// </summary>
        private CreateCustomerStatementModel GetCreateCustomerStatementModel()
        {
            var selectedCustomerIds = GetSelectedItems();

            var createStatementModel = new CreateCustomerStatementModel
            {
                CustomerIds = selectedCustomerIds,
                OnlyOpen = true,
                StatementDate = DateTime.Today,
                IncludeProformaInvoices = IncludeProformaInvoices,
                IncludeInReviewInvoices = IncludeInReviewInvoices
            };

            return createStatementModel;
        }

        /// <summary>
        /// Ticked rows with an Id take priority; the focused row's Id is used only when nothing is
        /// ticked. Example: rows 5 and 9 ticked with row 12 focused give [5, 9]. Through the
        /// guarded commands, CanDownload ensures the fallback finds an Id, so the list is never
        /// empty.
        /// </summary>
        private List<long> GetSelectedItems()
        {
            var listOfIds = Items
                .Where(x => x.Selected && x.Id != null)
                .Select(x => x.Id!.Value)
                .ToList();

            if (listOfIds.Count == 0)
            {
                if (SelectedModel.Id != null)
                    listOfIds.Add((long)SelectedModel.Id);
            }

            return listOfIds;
        }
    }
}
