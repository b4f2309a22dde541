/*
 * Runs a sales-by-representative summary report with totals and Excel export. Initialization loads
 * sales reps, customer types, company settings and warehouses, in that order. ApplySearchParams
 * copies the user's selections into the shared Filter, which RefreshCounters and ExportExcel also
 * read. Each result row is wrapped in an item view model that points back here. OpenDetailReport
 * builds a separate filter for one selected rep, stores it in ViewParams and navigates to the
 * per-customer summary.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Reports.SalesByRepSummaryReport
{
    public class SalesByRepSummaryReportViewModel : BaseSalesRepReportViewModel<CustomerSalesRepSummaryListItemDto, CustomerSalesRepSummaryFilter, SalesByRepSummaryReportItemViewModel>
    {
        private readonly CustomerTypeService _customerTypeService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Holds the same service instance that is passed to the base class; used here for the
        /// totals query and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private bool _withNoCustomerTypes;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private decimal _totalSales;
        private decimal _totalCredits;
        private decimal _totalDiscount;
        private decimal _total;
        private decimal _totalOpenBalance;
        /// <summary>
        /// Backs the read-only SelectAll property, so it changes only in SelectionChanged and
        /// ClearFilter, and both raise the notification by hand.
        /// </summary>
        private bool _selectAll;
        private bool _excludeInReview;
        private decimal _totalQtySold;
        private decimal _totalQtyReturned;
        /// <summary>
        /// Starts from the company setting during initialization and also drives the visibility
        /// rule of the Excluded Item Sales column.
        /// </summary>
        private bool _hideExcludeItems;
        private bool _includeProforma;

        public SalesByRepSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager,
            Messenger messenger, SalesRepresentativeService salesRepService, OMS.Core.Base.Security.SecurityManager securityManager, CustomerTypeService customerTypeService,
            WarehouseService warehouseService, DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager, DynamicDictionaryService dynamicDictionaryService, Remote.Services.User.UserService userService,
            CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService,
                 listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _customerTypeService = customerTypeService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;

            // Only stored here; InitColumnPicker fills it and DestroyInternal tears it down.
            ColumnSelector = columnSelector;
        }

        #region Properties

        public SimpleAsyncDelegateCommand OpenDetailReportCommand => GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); } }

        public bool WithNoCustomerTypes { get => _withNoCustomerTypes; set { _withNoCustomerTypes = value; RaisePropertyChanged(() => WithNoCustomerTypes); } }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

        public decimal TotalSales { get => _totalSales; set { _totalSales = value; RaisePropertyChanged(() => TotalSales); } }

        public decimal TotalCredits { get => _totalCredits; set { _totalCredits = value; RaisePropertyChanged(() => TotalCredits); } }

        public decimal TotalDiscount { get => _totalDiscount; set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); } }

        public decimal Total { get => _total; set { _total = value; RaisePropertyChanged(() => Total); } }

        public decimal TotalQtySold { get => _totalQtySold; set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); } }

        public decimal TotalQtyReturned { get => _totalQtyReturned; set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); } }

        public decimal TotalOpenBalance { get => _totalOpenBalance; set { _totalOpenBalance = value; RaisePropertyChanged(() => TotalOpenBalance); } }

        /// <summary>
        /// No setter, so bindings cannot write it; the value is recomputed from the rows instead.
        /// </summary>
        public bool SelectAll => _selectAll;

        public bool ExcludeInReview { get => _excludeInReview; set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); } }

        public bool IncludeProforma { get => _includeProforma; set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); } }

        public bool HideExcludeItems { get => _hideExcludeItems; set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); } }

        #endregion Properties

        #region Methods

        public void SelectionChanged()
        {
            // True only when every row is selected; All over an empty Items returns true, so an
            // empty result reports SelectAll as true.
            _selectAll = Items.All(x => x.Selected);

            RaisePropertyChanged(() => SelectAll);

            // Commands whose availability depends on the selection re-evaluate after each change.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Settings are read before warehouses because they pick the allocation type for the
        /// warehouse query; the base initialization runs last, after all the dropdown sources are
        /// filled.
        /// </summary>
        protected async override Task<bool> InitializeInternal()
        {
            await InitializeSalesRepsInternal();

            // An empty filter is passed, so the search is not narrowed by any criteria set here.
            var customers = await _customerTypeService.Search(new CustomerTypeFilter());

            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customers);

            var settings = await _companySettingsProvider.Get();
            // When the setting is on, null is passed; otherwise only the Company allocation type
            // is requested.
            var warehouses = await _warehouseService.GetAllByAllocationType(settings.ShowWarehouseTypeStoreInStoreDropdown ? null : WarehouseAllocationType.Company);

            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            // Sets the initial value from the company setting; ClearFilter later sets it to false.
            HideExcludeItems = settings.HideExcludeItemsByDefault;

            return await base.InitializeInternal();
        }

        protected override IEnumerable<SalesByRepSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<CustomerSalesRepSummaryListItemDto> items)
        {
            // The projection is deferred, so rows are resolved from the container only when the
            // result is enumerated, and again on every enumeration.
            return items.Select(x =>
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<SalesByRepSummaryReportItemViewModel>();
                // Gives each row a back reference to this view model.
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
        }

        protected override void ApplySearchParams()
        {
            // Base parameters are applied first so the report-specific values below take
            // precedence on the shared Filter.
            base.ApplySearchParams();

            // A null selection yields a null list rather than an empty one, and entries without an
            // Id are dropped; for example, selected Ids 3, null and 7 become the list 3, 7.
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.WithNoCustomerTypes = WithNoCustomerTypes;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Always false for this report.
            Filter.GroupByCustomer = false;
            Filter.ExcludeInReview = ExcludeInReview;
            // The flag is inverted: with IncludeProforma false, ExcludeProforma is sent as true.
            Filter.ExcludeProforma = !IncludeProforma;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        private bool CanSearch()
        {
            // Returns false when no date range view model is present; otherwise its own check
            // decides.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        protected override async Task ClearFilter()
        {
            // The base reset runs first, then the report-specific selections are cleared.
            await base.ClearFilter();

            // Empty collections replace the selections instead of null, so the next
            // ApplySearchParams sends empty Id lists.
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

            WithNoCustomerTypes = false;
            ExcludeInReview = false;
            IncludeProforma = false;
            HideExcludeItems = false;

            // Written to the field directly because SelectAll has no setter; the notification
            // below keeps the binding in sync.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // Reloads with the cleared criteria so the grid and totals match the reset filter.
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Totals are queried with the current Filter, so they cover the same criteria as the
            // rows.
            var totals = await _reportService.LoadCustomerSalesRepSummaryReportTotals(Filter);

            // A null response leaves the previously shown totals unchanged instead of zeroing
            // them.
            if (totals is null)
            {
                return;
            }

            TotalSales = totals.TotalSales;
            TotalCredits = totals.TotalCredits;
            TotalDiscount = totals.TotalDiscount;
            Total = totals.Total;
            TotalOpenBalance = totals.OpenBalance;
            TotalQtySold = totals.TotalQtySold;
            TotalQtyReturned = totals.TotalQtyReturned;
        }

        /// <summary>
        /// Defines twelve columns in display order, each resolved from the container and titled
        /// through Map; the list and key string go to ColumnSelector.Init, whose result is
        /// returned.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columnSettings = new List<ColumnSelectorItemViewModel>();

            var saleRepCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            saleRepCol.Map("Sales Rep");
            columnSettings.Add(saleRepCol);


            var altSalesRepCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            altSalesRepCol.Map("Alternative Rep");
            columnSettings.Add(altSalesRepCol);

            var qtySoldCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            qtySoldCol.Map("Qty Sold");
            columnSettings.Add(qtySoldCol);

            var totalSalesCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalSalesCol.Map("Total Sales");
            columnSettings.Add(totalSalesCol);

            var qtyRetItemsCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            qtyRetItemsCol.Map("Qty Return");
            columnSettings.Add(qtyRetItemsCol);

            var totalCreditsCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalCreditsCol.Map("Total Credits");
            columnSettings.Add(totalCreditsCol);


            var salesCountCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            salesCountCol.Map("Sales Count");
            columnSettings.Add(salesCountCol);

            var creditsCountCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            creditsCountCol.Map("Credits Count");
            columnSettings.Add(creditsCountCol);

            var discountCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            discountCol.Map("Discount");
            columnSettings.Add(discountCol);

            var excludeItemsSalesCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The extra arguments differ from the other columns: true plus a lambda that reads
            // HideExcludeItems each time it is invoked, so it reflects the current value rather
            // than one captured here.
            excludeItemsSalesCol.Map("Excluded Item Sales", true, () => HideExcludeItems);
            columnSettings.Add(excludeItemsSalesCol);

            var totalCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalCol.Map("Total");
            columnSettings.Add(totalCol);

            var openBalanceCol = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            openBalanceCol.Map("Open Balance");
            columnSettings.Add(openBalanceCol);

            return await ColumnSelector.Init(columnSettings, "SalesByRepSummaryReportColumns");
        }

        protected override void DestroyInternal()
        {
            // The base cleanup runs before the column selector is destroyed; the null check covers
            // a selector that was never assigned.
            base.DestroyInternal();

            ColumnSelector?.Destroy();
        }

        private async Task ExportExcel()
        {
            // The dialog is set up for the .xlsx extension.
            SaveFileDialog dlg = _dialogHelper.GetFileSaveDialog(".xlsx");

            // The default name carries a timestamp; the format "yyy" pads the year to at least
            // three digits, so a four-digit year prints in full.
            dlg.FileName = $"Report_SalesRepSummary_{DateTimeOffset.Now.ToString("yyyMMddHHmmss")}";

            var result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool, so both false and null count as a cancel and
            // nothing is written.
            if (result != true)
            {
                return;
            }

            // Save document
            await using var stream = await _reportService.BuildSalesByRepSummaryExcelReport(Filter);

            // FileMode.Create overwrites an existing file at the chosen path; both streams are
            // disposed when the method ends.
            using var fileStream = new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create);

            await stream.CopyToAsync(fileStream);
        }

        private async Task OpenDetailReport()
        {
            // Nothing happens without a selected row.
            if (SelectedModel is null)
            {
                return;
            }

            // The detail filter is built fresh from the current on-screen selections and date
            // range rather than copied from Filter.
            var inputFilter = new CustomerSalesRepSummaryFilter
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
            };

            inputFilter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Narrows the detail to the single selected rep; Id.Value throws if the selected row
            // has no Id.
            inputFilter.SalesRepIds = new List<long> { SelectedModel.Id.Value };
            inputFilter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            inputFilter.ExcludeInReview = ExcludeInReview;
            // Uses the same inversion as the summary search: IncludeProforma false sends
            // ExcludeProforma true.
            inputFilter.ExcludeProforma = !IncludeProforma;
            inputFilter.HideExcludeItems = HideExcludeItems;
            inputFilter.CustomerTypesIds = SelectedCustomerTypes?
               .Where(x => x.Id.HasValue)
               .Select(x => x.Id.Value)
               .ToList();

            // ViewParams carries both the filter and the rep model to the next view, so both
            // entries are filled before navigation.
            ViewParams["InputFilterParams"] = inputFilter;

            var salesRep = await SalesRepService.Get(SelectedModel.Id.Value);

            // If the lookup returns null, a placeholder with Id -1 and the name "NO Rep" is passed
            // instead, so the entry is never null.
            ViewParams["InputModel"] = salesRep ?? new SalesRepresentativeDto { Id = -1, Name = "NO Rep" };

            _navigationExplorer.ShowSalesByCustomerSummary();
        }

        #endregion Methods
    }
}
