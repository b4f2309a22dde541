/*
 * Backs the daily transaction report screen, which lists transactions grouped by date and store,
 * 100 rows per load. Navigation parameters set the start-up date range, warehouses and report
 * mode. InitializeInternal loads the warehouses, channels and tax setting, sets the title and the
 * POS or e-commerce flags, and hooks the quick-edit panel. Before each search, ApplySearchParams
 * copies the date range, selections and flags into Filter. RefreshCounters reloads the report-wide
 * totals, and ActionAfterLoad marks rows the server reports as synced. The sync commands bulk-save
 * the selected rows and then mark them synced, export writes an Excel file for the current Filter,
 * and a selected row can open the sales transactions report for its day.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.DailyTransaction;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.DailyTransactionReport
{
    /// <summary>
    /// Each row is a DailyTransactionListItemDto wrapped in a DailyTransactionReportItemViewModel.
    /// Filter is declared as DailyTransactionFilter, but ApplySearchParams also casts it to
    /// SalesTransactionsFilter for the sales-specific fields.
    /// </summary>
    public class DailyTransactionReportViewModel : ListViewModel<DailyTransactionListItemDto, DailyTransactionFilter, DailyTransactionReportItemViewModel>
    {
        private readonly WarehouseService _warehouseService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        /// <summary>
        /// Receives the same service type as the base class's service argument. Here it is used for
        /// the totals call and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DailyTransactionService _dailyTransactionService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private ObservableCollection<NameDto> _channels;
        private ObservableCollection<NameDto> _selectedChannels;
        /// <summary>
        /// Holds the date range and warehouse ids read in InitViewParamsInternal until
        /// InitializeInternal applies them to the filter controls. Both stay null when no
        /// InputFilterParams entry was passed.
        /// </summary>
        private DateRange _initDateRange;
        private IList<long> _initWarehousesIds;
        /// <summary>
        /// Stays at the enum's default value unless a ViewMode navigation parameter is present.
        /// </summary>
        private DailyTransactionReportMode _viewMode;
        private string _title;
        /// <summary>
        /// Set only in InitializeInternal from the view mode and copied into every filter.
        /// ClearFilter does not touch them, so the POS or e-commerce restriction survives a filter
        /// reset.
        /// </summary>
        private bool _showOnlyPosOrders;
        private bool _showOnlyEcommerceOrders;
        /// <summary>
        /// Written only by SelectionChanged and ClearFilter. The SelectAll property has no setter,
        /// so bindings can only read it.
        /// </summary>
        private bool _selectAll;
        private bool _syncedTransactions;
        private bool _notSyncedTransactions;
        /// <summary>
        /// The ShowModified* flags are copied into Filter on every search. ClearFilter does not
        /// reset them.
        /// </summary>
        private bool _showModifiedCOGS;
        private bool _showModifiedAdjustments;
        private bool _showModifiedLandedCost;
        /// <summary>
        /// Report-wide totals shown with the grid. RefreshCounters overwrites every one of them
        /// from a single totals call.
        /// </summary>
        private decimal _sales;
        private decimal _returns;
        private decimal _discount;
        private decimal _netSales;
        private decimal _taxes;
        private decimal _totalCash;
        private decimal _totalCheck;
        private decimal _totalCreditCard;
        private decimal _totalGiftCard;
        private decimal _taxableSales;
        private decimal _nonTaxableSales;
        private decimal _taxExemptSale;
        private decimal _giftCardSales;
        private decimal _totalAccount;
        private decimal _appliedOnAccount;
        private decimal _totalSale;
        private decimal _totalPayment;
        private decimal _total;
        private decimal _voucherSales;
        private decimal _totalRedeemVoucher;
        private decimal _totalCogs;
        private decimal _totalAdjustments;
        /// <summary>
        /// Copied from the company settings during initialization.
        /// </summary>
        private bool _supportTax;

        public DailyTransactionReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            WarehouseService warehouseService,
            ReportDataSourceService reportService,
            ColumnSelectorViewModel columnSelector,
            DialogHelper dialogHelper,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            DailyTransactionService dailyTransactionService,
            NavigationExplorer navigationExplorer,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            ECommerceChannelService eCommerceChannelService,
            DailyTransactionReportItemEditPanelViewModel dailyTransactionEditPanel,
            CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger)
        {
            _warehouseService = warehouseService;
            _reportService = reportService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            _dailyTransactionService = dailyTransactionService;
            _navigationExplorer = navigationExplorer;
            // Gives the date-range filter a back reference to this list view model.
            ListFilterDateRange.ParentViewModel = this;
            _eCommerceChannelService = eCommerceChannelService;
            DailyTransactionEditPanel = dailyTransactionEditPanel;
            _companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// Commands come from the base class, keyed by the property expression.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcelAsync);

        /// <summary>
        /// SyncCommand and SyncAsInvoiceCommand share CanSync. Both are enabled only while at least
        /// one loaded row is selected, and SelectionChanged re-queries that.
        /// </summary>
        public SimpleAsyncDelegateCommand SyncCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SyncCommand, SyncAsync, CanSync);

        public SimpleAsyncDelegateCommand SyncAsInvoiceCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SyncAsInvoiceCommand, SyncAsInvoiceAsync, CanSync);

        /// <summary>
        /// Enabled only while the grid has a SelectedModel.
        /// </summary>
        public DelegateCommand OpenSalesTransactionsReportCommand => GetCommand<DelegateCommand>(() => OpenSalesTransactionsReportCommand, OpenSalesTransactionsReport, CanOpenSalesTransactionsReport);

        /// <summary>
        /// The command parameter is the row's DTO. Only its Id reaches the edit panel.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand => GetCommand<DelegateCommand, DailyTransactionListItemDto>(() => ShowQuickViewCommand, ShowQuickView);

        /// <summary>
        /// The date filter control. ApplySearchParams reads its DateRange for DateFrom and DateTo.
        /// </summary>
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public DailyTransactionReportItemEditPanelViewModel DailyTransactionEditPanel { get; set; }

        /// <summary>
        /// Filled once in InitializeInternal with every warehouse the service returns.
        /// SelectedWarehouses holds the user's subset.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            private set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        /// <summary>
        /// ClearFilter replaces this collection with an empty one rather than clearing it. The
        /// bound view therefore sees a new instance.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        /// <summary>
        /// True when every loaded row is selected, as computed in SelectionChanged.
        /// </summary>
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Combined with NotSyncedTransactions in ApplySearchParams: if both are checked, neither
        /// flag is sent.
        /// </summary>
        public bool SyncedTransactions
        {
            get => _syncedTransactions;
            set
            {
                _syncedTransactions = value;
                RaisePropertyChanged(() => SyncedTransactions);
            }
        }

        public bool NotSyncedTransactions
        {
            get => _notSyncedTransactions;
            set
            {
                _notSyncedTransactions = value;
                RaisePropertyChanged(() => NotSyncedTransactions);
            }
        }

        public bool ShowModifiedCOGS { get => _showModifiedCOGS; set { _showModifiedCOGS = value; RaisePropertyChanged(() => ShowModifiedCOGS); } }

        public bool ShowModifiedAdjustments { get => _showModifiedAdjustments; set { _showModifiedAdjustments = value; RaisePropertyChanged(() => ShowModifiedAdjustments); } }

        public bool ShowModifiedLandedCost { get => _showModifiedLandedCost; set { _showModifiedLandedCost = value; RaisePropertyChanged(() => ShowModifiedLandedCost); } }

        /// <summary>
        /// Totals properties have private setters. Only RefreshCounters changes them, and each set
        /// raises its own change notification.
        /// </summary>
        public decimal Sales
        {
            get => _sales;
            private set
            {
                _sales = value;
                RaisePropertyChanged(() => Sales);
            }
        }

        public decimal Returns
        {
            get => _returns;
            private set
            {
                _returns = value;
                RaisePropertyChanged(() => Returns);
            }
        }

        public decimal Discount
        {
            get => _discount;
            private set
            {
                _discount = value;
                RaisePropertyChanged(() => Discount);
            }
        }

        public decimal NetSales
        {
            get => _netSales;
            private set
            {
                _netSales = value;
                RaisePropertyChanged(() => NetSales);
            }
        }

        public decimal Taxes
        {
            get => _taxes;
            private set
            {
                _taxes = value;
                RaisePropertyChanged(() => Taxes);
            }
        }

        public decimal TotalCash
        {
            get => _totalCash;
            private set
            {
                _totalCash = value;
                RaisePropertyChanged(() => TotalCash);
            }
        }

        public decimal TotalCheck
        {
            get => _totalCheck;
            private set
            {
                _totalCheck = value;
                RaisePropertyChanged(() => TotalCheck);
            }
        }

        public decimal TotalCreditCard
        {
            get => _totalCreditCard;
            private set
            {
                _totalCreditCard = value;
                RaisePropertyChanged(() => TotalCreditCard);
            }
        }

        public decimal TotalGiftCard
        {
            get => _totalGiftCard;
            private set
            {
                _totalGiftCard = value;
                RaisePropertyChanged(() => TotalGiftCard);
            }
        }

        public decimal TotalRedeemVoucher
        {
            get => _totalRedeemVoucher;
            private set
            {
                _totalRedeemVoucher = value;
                RaisePropertyChanged(() => TotalRedeemVoucher);
            }
        }

        public decimal TaxableSales
        {
            get => _taxableSales;
            private set
            {
                _taxableSales = value;
                RaisePropertyChanged(() => TaxableSales);
            }
        }

        public decimal NonTaxableSales
        {
            get => _nonTaxableSales;
            private set
            {
                _nonTaxableSales = value;
                RaisePropertyChanged(() => NonTaxableSales);
            }
        }

        public decimal TaxExemptSale
        {
            get => _taxExemptSale;
            private set
            {
                _taxExemptSale = value;
                RaisePropertyChanged(() => TaxExemptSale);
            }
        }

        public decimal GiftCardSales
        {
            get => _giftCardSales;
            private set
            {
                _giftCardSales = value;
                RaisePropertyChanged(() => GiftCardSales);
            }
        }

        public decimal VoucherSales
        {
            get => _voucherSales;
            private set
            {
                _voucherSales = value;
                RaisePropertyChanged(() => VoucherSales);
            }
        }

        public decimal TotalAccount
        {
            get => _totalAccount;
            private set
            {
                _totalAccount = value;
                RaisePropertyChanged(() => TotalAccount);
            }
        }

        public decimal AppliedOnAccount
        {
            get => _appliedOnAccount;
            private set
            {
                _appliedOnAccount = value;
                RaisePropertyChanged(() => AppliedOnAccount);
            }
        }

        public decimal TotalSale
        {
            get => _totalSale;
            private set
            {
                _totalSale = value;
                RaisePropertyChanged(() => TotalSale);
            }
        }

        public decimal TotalPayment
        {
            get => _totalPayment;
            private set
            {
                _totalPayment = value;
                RaisePropertyChanged(() => TotalPayment);
            }
        }

        public decimal Total
        {
            get => _total;
            private set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        public decimal TotalCogs
        {
            get => _totalCogs;
            private set
            {
                _totalCogs = value;
                RaisePropertyChanged(() => TotalCogs);
            }
        }

        public decimal TotalAdjustments
        {
            get => _totalAdjustments;
            private set
            {
                _totalAdjustments = value;
                RaisePropertyChanged(() => TotalAdjustments);
            }
        }

        /// <summary>
        /// Comes from the company settings read in InitializeInternal.
        /// </summary>
        public bool SupportTax
        {
            get => _supportTax;
            private set
            {
                _supportTax = value;
                RaisePropertyChanged(() => SupportTax);
            }
        }

        /// <summary>
        /// The e-commerce channels loaded during initialization. SelectedChannels ids become the
        /// filter's ChanelIds.
        /// </summary>
        public ObservableCollection<NameDto> Channels
        {
            get => _channels;
            private set
            {
                _channels = value;
                RaisePropertyChanged(() => Channels);
            }
        }

        public ObservableCollection<NameDto> SelectedChannels
        {
            get => _selectedChannels;
            set
            {
                _selectedChannels = value;
                RaisePropertyChanged(() => SelectedChannels);
            }
        }

        /// <summary>
        /// Set from the ViewMode navigation parameter. It decides the title, the order-source flag,
        /// the column layout key and whether warehouse or channel columns appear.
        /// </summary>
        public DailyTransactionReportMode ViewReportMode
        {
            get => _viewMode;
            private set
            {
                _viewMode = value;
                RaisePropertyChanged(() => ViewReportMode);
            }
        }

        /// <summary>
        /// True for every mode except Ecommerce. In that mode the Warehouse column gives way to the
        /// Channel and Customer columns (see InitColumnPicker).
        /// </summary>
        public bool ShowWarehouse => ViewReportMode != DailyTransactionReportMode.Ecommerce;

        public string Title
        {
            get => _title;
            private set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Page size for each load request issued by the base list.
        /// </summary>
        protected override long Take => 100;

        /// <summary>
        /// Recomputes SelectAll from all loaded items and raises CanExecute so the sync commands
        /// follow the selection. If Items is empty, All returns true, so SelectAll becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);

            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a new Guid on every call, so the hash id never matches an earlier one, whatever
        /// the view params are.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Reads optional navigation parameters. An InputFilterParams DailyTransactionReportFilter
        /// supplies the start-up date range and warehouse ids, and a ViewMode entry sets the report
        /// mode.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<DailyTransactionReportFilter>("InputFilterParams"))
            {
                var inputParams = ViewParams.Get<DailyTransactionReportFilter>("InputFilterParams");
                _initDateRange = new DateRange
                {
                    StartDate = inputParams.DateFrom,
                    EndDate = inputParams.DateTo
                };
                _initWarehousesIds = inputParams.WarehouseIds;
            }

            if (ViewParams.HasValue<DailyTransactionReportMode>("ViewMode"))
            {
                // ShowWarehouse is derived from ViewReportMode, so its change notification is
                // raised here as well.
                ViewReportMode = ViewParams.Get<DailyTransactionReportMode>("ViewMode");
                RaisePropertyChanged(() => ShowWarehouse);
            }
        }

        /// <summary>
        /// Prepares the filter controls before base initialization runs: date range, warehouse
        /// list, tax support, preselected warehouses, title and mode flags, channels and the
        /// edit-panel subscription. Every step is awaited in turn, so each call finishes before the
        /// next starts.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await ListFilterDateRange.Initialize();
            if (_initDateRange != null)
            {
                // A date range passed in by navigation replaces whatever Initialize set up.
                ListFilterDateRange.DateRange = _initDateRange;
            }

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            var companySettings = await _companySettingsProvider.Get();
            SupportTax = companySettings.SupportTax;

            // A null id list skips preselection through the null-conditional operator, and an
            // empty list fails the Count check. In both cases SelectedWarehouses keeps its current
            // value.
            if (_initWarehousesIds?.Count > 0)
            {
                // Keeps each loaded warehouse whose Id equals one of the input ids. Input ids with
                // no loaded warehouse are dropped silently.
                var selectedWarehouses = Warehouses.WhereInBy(_initWarehousesIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            // The mode picks both the title and the order-source flag. Any mode other than POS or
            // Ecommerce keeps the general title and leaves both flags false.
            var title = "Daily Transaction Report";

            if (_viewMode == DailyTransactionReportMode.POS)
            {
                _showOnlyPosOrders = true;
                title = "POS Daily Transaction Report";
            }
            else if (_viewMode == DailyTransactionReportMode.Ecommerce)
            {
                _showOnlyEcommerceOrders = true;
                title = "E-commerce Daily Transaction Report";
            }

            Title = title;

            // Skip 0 with Take int.MaxValue asks for every channel in a single call.
            var channels = await _eCommerceChannelService.Search(new SearchFilterModel { Skip = 0, Take = int.MaxValue });
            Channels = new ObservableCollection<NameDto>(channels.ToList<NameDto>());

            // Each save in the edit panel triggers a data refresh. The handler is removed again in
            // DestroyInternal.
            DailyTransactionEditPanel.Saved.Add(DailyTransactionEditPanel_Saved);

            // Called last, after warehouses, channels, mode flags and the date range are in place.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Wraps each DTO in an item view model resolved from the container, with a back reference
        /// to this list and Id copied from the DTO. Select is lazy, so item view models are created
        /// only when the result is enumerated.
        /// </summary>
        protected override IEnumerable<DailyTransactionReportItemViewModel> MapSearchResultToItems(IEnumerable<DailyTransactionListItemDto> items)
        {
            return items.Select(x =>
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                item.Id = x.Id;

                return item;
            });
        }

        protected override async Task RefreshCounters()
        {
            // Totals come from one call using the current Filter, separate from the page of rows
            // that has been loaded.
            var countersTask = _reportService.LoadSalesTransactionsReportTotals(Filter);

            var counters = await countersTask;
            
            // When the call returns null, every total keeps its previous value rather than being
            // zeroed.
            if (counters == null)
            {
                return;
            }

            Sales = counters.TotalSales;
            Returns = counters.TotalReturn;
            Discount = counters.TotalDiscount;
            // Nullable totals fall back to 0; for example, a null DailyNetSales gives NetSales 0.
            // Non-nullable totals are copied as they are.
            NetSales = counters.DailyNetSales ?? 0;
            Taxes = counters.TotalTax;
            TotalCash = counters.TotalCash;
            TotalCheck = counters.TotalCheck;
            TotalCreditCard = counters.TotalCreditCard;
            TotalGiftCard = counters.TotalGiftCard;
            TaxableSales = counters.TotalTaxableSales ?? 0;
            NonTaxableSales = counters.NonTaxableSales ?? 0;
            TaxExemptSale = counters.TaxExemptSale ?? 0;
            GiftCardSales = counters.DailyGiftCardSales ?? 0;
            TotalAccount = counters.DailyOnAccount ?? 0;
            AppliedOnAccount = counters.TotalAppliedOnAccount;
            TotalSale = counters.DailyTotalSale ?? 0;
            TotalPayment = counters.DailyTotalPayment ?? 0;
            Total = counters.DailyTotal ?? 0;
            VoucherSales = counters.DailyTotalVoucherSales ?? 0;
            TotalRedeemVoucher = counters.TotalRedeemVoucher;
            TotalCogs = counters.TotalCogs ?? 0;
            TotalAdjustments = counters.TotalAdjustment ?? 0;
        }

        /// <summary>
        /// Copies the UI filter state into Filter before a search. The sales-specific fields are
        /// written through a SalesTransactionsFilter cast, so Filter must be that type or derive
        /// from it, or the cast throws InvalidCastException.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            // Warehouses with no Id are skipped. A null selection yields null, not an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            ((SalesTransactionsFilter)Filter).GroupByDateAndStore = true;

            // Checking both synced and not-synced sends both flags as false, the same as checking
            // neither. Only a single checked box narrows the query; for example, true/false stays
            // true/false.
            if (SyncedTransactions && NotSyncedTransactions)
            {
                ((SalesTransactionsFilter)Filter).SyncedTransactions = false;
                ((SalesTransactionsFilter)Filter).NotSyncedTransactions = false;
            }
            else
            {
                ((SalesTransactionsFilter)Filter).SyncedTransactions = SyncedTransactions;
                ((SalesTransactionsFilter)Filter).NotSyncedTransactions = NotSyncedTransactions;
            }

            ((SalesTransactionsFilter)Filter).ShowModifiedCOGS = ShowModifiedCOGS;
            ((SalesTransactionsFilter)Filter).ShowModifiedAdjustments = ShowModifiedAdjustments;
            ((SalesTransactionsFilter)Filter).ShowModifiedLandedCost = ShowModifiedLandedCost;
            ((SalesTransactionsFilter)Filter).ShowOnlyPosOrders = _showOnlyPosOrders;
            ((SalesTransactionsFilter)Filter).ShowOnlyEcommerceOrders = _showOnlyEcommerceOrders;
            ((SalesTransactionsFilter)Filter).ChanelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // The view mode is also stored directly on the filter under its own field name.
            Filter.DaillyReportMode = ViewReportMode;
        }

        /// <summary>
        /// Resets the warehouses, sync flags, channels, date range and SelectAll, then reloads. The
        /// ShowModified* flags and the POS or e-commerce flags are kept.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SyncedTransactions = false;
            NotSyncedTransactions = false;
            SelectedChannels = new ObservableCollection<NameDto>();
            ListFilterDateRange?.Clear();

            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await RefreshData();
        }

        /// <summary>
        /// Builds the column list for the column selector, and each column key must match what the
        /// view binds. Warehouse, Channel and Customer get availability callbacks based on
        /// ShowWarehouse, so their availability follows the current mode.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var availableColumns = new List<ColumnSelectorItemViewModel>();

            // Resolves a fresh column item from the container for each key and adds it to the list
            // built above.
            void AddColumn(string columnKey, Func<bool> isAvailable = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(columnKey, true, isAvailable, null);
                availableColumns.Add(column);
            }

            AddColumn("Status");
            AddColumn("Number");
            AddColumn("Date");
            AddColumn("Warehouse", () => ShowWarehouse);
            AddColumn("Channel", () => !ShowWarehouse);
            AddColumn("Customer", () => !ShowWarehouse);
            AddColumn("Sales");
            AddColumn("Returns");
            AddColumn("Discount");
            AddColumn("Net Sales");
            AddColumn("Taxes");
            AddColumn("Cash");
            AddColumn("Check");
            AddColumn("Credit Card");
            AddColumn("Gift Card");
            AddColumn("Voucher");
            AddColumn("Taxable Sales");
            AddColumn("Non Taxable Sales");
            AddColumn("Tax Exempt Sale");
            AddColumn("Landed Cost");
            AddColumn("Gift Card Sales");
            AddColumn("Voucher Sales");
            AddColumn("On Account");
            AddColumn("Applied On Account");
            AddColumn("COGS");
            AddColumn("Adjustments");
            AddColumn("Total Sale");
            AddColumn("Total Payment");
            AddColumn("Total");

            // The selector key depends on the mode: POS, e-commerce, or the default key for any
            // other mode.
            var displayMenyType = "DailyTransactionReportColumns";

            if (ViewReportMode == DailyTransactionReportMode.POS)
            {
                displayMenyType = "PosDailyTransactionReportColumns";
            }
            else if (ViewReportMode == DailyTransactionReportMode.Ecommerce)
            {
                displayMenyType = "EcpDailyTransactionReportColumns";
            }

            return await ColumnSelector.Init(availableColumns, displayMenyType, true);
        }

        /// <summary>
        /// Removes the Saved handler added in InitializeInternal before the panel is destroyed, so
        /// it no longer calls back into this view model.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ColumnSelector?.Destroy();

            DailyTransactionEditPanel.Saved.Remove(DailyTransactionEditPanel_Saved);
            DailyTransactionEditPanel?.Destroy();
        }

        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Asks for a target file first. If the dialog returns false or null, no report is
        /// requested. Otherwise the server builds the workbook from the last applied Filter, and
        /// the returned stream is copied into the chosen file, which is created or overwritten.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            var options = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel files (*.xlsx)|*.xlsx",
                DefaultExt = ".xlsx",
                FileName = "Report.xlsx"
            };
            var result = options.ShowDialog();

            if (result.GetValueOrDefault())
            {
                var file = await _reportService.BuildDailyTransactionExcelReport(Filter);

                // await using disposes the file stream after the copy completes, even if the copy
                // throws.
                await using (var fileStream = new System.IO.FileStream(options.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    await file.CopyToAsync(fileStream);
                }
            }
        }

        /// <summary>
        /// Both sync commands go through SyncInternal. They differ only in the sync type stamped on
        /// every saved row.
        /// </summary>
        private Task SyncAsync() => SyncInternal(DailyTransactionsSyncType.AllTransactions);

        private Task SyncAsInvoiceAsync() => SyncInternal(DailyTransactionsSyncType.Invoice);

        /// <summary>
        /// The confirmation counts selected rows that have a warehouse, or no warehouse but a
        /// customer; rows with neither are left out. On confirmation, one save contract is built
        /// per counted row, all are bulk-saved in one call, and matching rows are marked synced.
        /// </summary>
        private async Task SyncInternal(DailyTransactionsSyncType syncType)
        {
            var sync = await _dialogHelper.Question("Sync",
                $"Sync {Items.Count(x => x.Selected && ((!x.Model.WarehouseId.HasValue && x.Model.CustomerId.HasValue) || x.Model.WarehouseId.HasValue))} entities?");
            if (sync)
            {
                // Builds date-keyed pairs from the customer id and the warehouse id of each
                // selected row that has a Date. Union removes duplicate pairs, and ToList fixes
                // the set before the save runs.
                var checkedCustomers = Items.Where(x => x.Selected && x.Date.HasValue && x.Model.CustomerId.HasValue)
                    .Select(x => new KeyValuePair<long, DateTime>(x.Model.CustomerId.Value, x.Date.Value));

                var checkedWarehouse = Items.Where(x => x.Selected && x.Date.HasValue && x.Model.WarehouseId.HasValue)
                    .Select(x => new KeyValuePair<long, DateTime>(x.Model.WarehouseId.Value, x.Date.Value));

                var checkedPairs = checkedCustomers.Union(checkedWarehouse).ToList();

                // Every counted row must have a Date, since Date.Value is read for each contract.
                // Nullable amounts such as Cash fall back to 0, while TotalPayment, Total,
                // Discount and similar fields are passed as the row holds them.
                var model = Items.Where(x => x.Selected && ((!x.Model.WarehouseId.HasValue && x.Model.CustomerId.HasValue) || x.Model.WarehouseId.HasValue)).Select(x => new SaveDailyTransactionReportContract
                {
                    WarehouseId = x.Model.WarehouseId,
                    CustomerId = x.Model.CustomerId,
                    Date = x.Date.Value,
                    Cash = x.Cash ?? 0,
                    Check = x.Check ?? 0,
                    CreditCard = x.CreditCard ?? 0,
                    GiftCard = x.GiftCard ?? 0,
                    GiftCardSales = x.GiftCardSales ?? 0,
                    TotalPayment = x.TotalPayment,
                    NetSales = x.NetSales ?? 0,
                    TaxExemptSale = x.TaxExemptSale,
                    TaxableSales = x.TaxableSales,
                    NonTaxableSales = x.NonTaxableSales,
                    Taxes = x.Taxes ?? 0,
                    Returns = x.Returns ?? 0,
                    Total = x.Total,
                    OnAccount = x.OnAccount,
                    AppliedOnAccount = x.AppliedOnAccount,
                    Discount = x.Discount,
                    Sales = x.Sales ?? 0,
                    TotalCogs = x.Model.TotalCogs,
                    Adjustments = x.Adjustments,
                    LandedCost = x.LandedCost,
                    Voucher = x.RedeemVoucher,
                    VoucherSales = x.VoucherSales,
                    SyncType = syncType
                });

                // Rows are marked as synced only when the save succeeds. If the save fails or
                // throws, no row is marked.
                if (!await _dailyTransactionService.BulkSave(model.ToList()))
                {
                    return;
                }

                // Each pair is looked up first as a customer id, then as a warehouse id, on the
                // same date, and the first match is marked. Example: pair (5, D) marks the first
                // row with customer 5 on date D; if no such row exists, it marks the first row
                // with warehouse 5 on D.
                foreach (var item in checkedPairs)
                {
                    var transactionItem = Items.FirstOrDefault(x => x.Model.CustomerId == item.Key && x.Date == item.Value)
                        ?? Items.FirstOrDefault(x => x.Model.WarehouseId == item.Key && x.Date == item.Value);

                    if (transactionItem != null)
                    {
                        transactionItem.IsSynced = true;
                    }
                }
            }
        }

        /// <summary>
        /// A null Items collection counts as no selection, because the comparison with true fails.
        /// </summary>
        private bool CanSync()
        {
            return Items?.Any(x => x.Selected) == true;
        }

        /// <summary>
        /// Opens the sales transactions report for the selected row's whole day. Example: a row
        /// dated 10:15 on some day gives DateFrom at 00:00:00 and DateTo at 23:59:59 of that same
        /// day.
        /// </summary>
        private void OpenSalesTransactionsReport()
        {
            if (SelectedModel == null)
            {
                return;
            }

            var startDate = SelectedModel.Date?.Date;
            var endDate = SelectedModel.Date?.Date.AddDays(1).AddSeconds(-1);
            var warehouseIds = new List<long>();

            // Outside e-commerce mode the row's own warehouse is used. In e-commerce mode, or when
            // the row has no warehouse, the current warehouse selection is passed instead, which
            // may be null.
            if (SelectedModel.Model.WarehouseId.HasValue && ViewReportMode != DailyTransactionReportMode.Ecommerce)
            {
                warehouseIds.Add(SelectedModel.Model.WarehouseId.Value);
            }
            else
            {
                warehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            }

            // The target filter is stored in ViewParams under InputFilterParams before the
            // navigation call, along with the row's customer id.
            ViewParams["InputFilterParams"] = new SalesTransactionsFilter
            {
                DateFrom = startDate,
                DateTo = endDate,
                WarehouseIds = warehouseIds,
                CustomerId = SelectedModel.Model.CustomerId
            };

            _navigationExplorer.ShowSalesTransactionReport();
        }

        private bool CanOpenSalesTransactionsReport()
        {
            return SelectedModel != null;
        }

        /// <summary>
        /// Opens the edit panel for the clicked row by its Id. Saving there refreshes this list
        /// through DailyTransactionEditPanel_Saved.
        /// </summary>
        private void ShowQuickView(DailyTransactionListItemDto item)
        {
            DailyTransactionEditPanel.Show(item.Id);
        }

        private void DailyTransactionEditPanel_Saved(object sender, EventArgs e)
        {
            // The refresh task is discarded, so the handler returns at once and does not wait for
            // the reload to finish.
            _ = RefreshData();
        }

        /// <summary>
        /// After each load, asks the service which loaded ids are already synced and sets IsSynced
        /// on those rows. Rows with no Id are neither sent nor marked. The check covers every
        /// loaded item, whatever the value of concat.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat)
        {
            var checkEntities = Items.Where(x => x.Id.HasValue).Select(x => x.Id).ToList();
            var entities = await _dailyTransactionService.CheckSyncEntities(checkEntities);

            foreach (var dailyTransaction in Items.Where(x => x.Id.HasValue))
            {
                // Only ever sets IsSynced to true, so a row already marked, for example by
                // SyncInternal, stays marked.
                if (entities.Contains(dailyTransaction.Id.Value))
                {
                    dailyTransaction.IsSynced = true;
                }
            }
        }
    }
}
