/*
 * Runs the daily sales summary report screen. It collects filter choices (warehouses, customer,
 * customer type, item, channels, sales reps, draft and gift card or voucher exclusions) and copies
 * them into Filter before each search. It loads the rows and a server-computed total through
 * ReportDataSourceService. When opened with an "InputFilterParams" view parameter,
 * InitViewParamsInternal keeps the incoming ids in _init fields, and InitializeInternal later
 * turns them into selections once reps and warehouses are loaded, so the two must run in that
 * order. A selected row can open the sales transactions report for its day, and the applied filter
 * can be exported to a CSV file.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using MoreLinq;
using OMS.Client.Data.Enums;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Reports;
using OMS.Remote.Services.User;
using OMS.Reports.Client;
using OMS.Reports.Client.Services;
using OMS.Reports.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Item;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OMS.ViewModels.Reports.DailySalesSummaryReport
{
    public partial class DailySalesSummaryReportViewModel : BaseSalesRepReportViewModel<DailySalesSummaryListItemDto, DailySalesSummaryFilter
        , DailySalesSummaryReportItemViewModel>
    {
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// The same instance is also passed to the base class; this copy serves the totals and the
        /// CSV export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        /// <summary>
        /// Item picker whose selection becomes Filter.ItemId in ApplySearchParams.
        /// </summary>
        private SearchItemViewModel _searchItemViewModel;
        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set { _searchItemViewModel = value; RaisePropertyChanged(() => SearchItemViewModel); } }
        
        /// <summary>
        /// Full warehouse list, loaded once in InitializeInternal via GetAll(true).
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }
        
        /// <summary>
        /// Null until set; ApplySearchParams then sends null WarehouseIds, while after ClearFilter
        /// it holds an empty collection and sends an empty list.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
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
        /// Filled page by page by SearchCustomersByName: the first page replaces the collection and
        /// later pages are appended.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        /// <summary>
        /// Becomes Filter.CustomerId; it can be preset from the input filter's CustomerId during
        /// initialization.
        /// </summary>
        private CustomerShortDto _selectedCustomer;
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
            }
        }

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set
            {
                _customerTypes = value;
                RaisePropertyChanged(() => CustomerTypes);
            }
        }

        private CustomerTypeDto _selectedCustomerType;
        public CustomerTypeDto SelectedCustomerType
        {
            get => _selectedCustomerType;
            set
            {
                _selectedCustomerType = value;
                RaisePropertyChanged(() => SelectedCustomerType);
            }
        }

        private bool _includeDraft;
        public bool IncludeDraft
        {
            get => _includeDraft;
            set
            {
                _includeDraft = value;
                RaisePropertyChanged(() => IncludeDraft);
            }
        }

        /// <summary>
        /// Set by RefreshCounters from the server for the whole filter, not summed from the loaded
        /// rows.
        /// </summary>
        private decimal _total;
        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// These hold values from the input filter between InitViewParamsInternal and
        /// InitializeInternal; nothing clears them afterwards.
        /// </summary>
        private long? _initSalesRepId;
        private IList<long> _initWarehouseIds;
        private IList<long> _initChannelCustomerIds;
        private long? _initCustomerId;
        /// <summary>
        /// Recomputed by SelectionChanged and reset by ClearFilter; while true, LoadInternal marks
        /// every loaded row as selected.
        /// </summary>
        private bool _selectAll;
        public bool SelectAll => _selectAll;

        private bool _excludeGiftCardSales;
        public bool ExcludeGiftCardSales
        {
            get => _excludeGiftCardSales;
            set
            {
                _excludeGiftCardSales = value;
                RaisePropertyChanged(() => ExcludeGiftCardSales);
            }
        }

        private bool _excludeVoucherSales;
        public bool ExcludeVoucherSales
        {
            get => _excludeVoucherSales;
            set
            {
                _excludeVoucherSales = value;
                RaisePropertyChanged(() => ExcludeVoucherSales);
            }
        }

        #region commands

        /// <summary>
        /// Paged customer lookup; the command's bool result says whether the requested page
        /// returned any customers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
                    SearchCustomersByNameCommand, SearchCustomersByName);
            }
        }

        /// <summary>
        /// Same paging pattern as the customer lookup, for customer types.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
                    SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);
            }
        }

        public DelegateCommand OpenSalesTransactionsCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() =>
                    OpenSalesTransactionsCommand, OpenSalesTransactions);
            }
        }

        /// <summary>
        /// Asks for a file path first, then downloads the export for the applied Filter.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);
            }
        }

        #endregion

        #region    Ctor

        /// <summary>
        /// Most dependencies go to the base report class; this class keeps the ones it uses itself
        /// and sets up the item picker as a child of this view.
        /// </summary>
        public DailySalesSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager
            , Messenger messenger, SalesRepresentativeService salesRepService, OMS.Core.Base.Security.SecurityManager securityManager
            , WarehouseService warehouseService, DialogHelper dialogHelper
            , ColumnSelectorViewModel columnSelector
            , ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, NavigationExplorer navigationExplorer
            , CustomerService customerService, CustomerTypeService customerTypeService
            , SearchItemViewModel searchItemViewModel
            , ECommerceChannelService eCommerceChannelService
            , ICheckAdminVerificationManager checkAdminVerificationManager
            , DynamicDictionaryService dynamicDictionaryService
            , UserService userService)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            _customerTypeService = customerTypeService;
            SearchItemViewModel = searchItemViewModel;
            // Back-reference for the item picker; DestroyInternal sets it to null again.
            SearchItemViewModel.ParentViewModel = this;
            // The picker is set not to refresh, and it searches inactive items too, so reports can
            // filter on items that are no longer active.
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        #endregion

        /// <summary>
        /// After the base load, attaches this view model to every row and, when SelectAll is on,
        /// selects them all, so rows appended by a concat load also follow the select-all state.
        /// </summary>
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            await base.LoadInternal(concat, isSearch, forceLoader);
            Items.ForEach(x => x.ParentViewModel = this);

            if (SelectAll)
            {
                Items.ForEach(x => x.SetSelection(true));
            }
        }

        /// <summary>
        /// Sets SelectAll to true only when every loaded row is selected; with 3 rows and 2
        /// selected it becomes false. Because All is true on an empty list, an empty Items gives
        /// true. It then refreshes command availability.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new Guid on each call, so two openings of this report never get the same id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Reads an optional DailySalesSummaryFilter passed by another screen and keeps its values
        /// until InitializeInternal can resolve them.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<DailySalesSummaryFilter>("InputFilterParams"))
            {
                var inputFilter = ViewParams.Get<DailySalesSummaryFilter>("InputFilterParams");
                InitDateRange = new DateRange
                {
                    StartDate = inputFilter.DateFrom,
                    EndDate = inputFilter.DateTo,
                };
                // Only the first sales rep is kept: SalesRepIds of [7, 9] gives 7, and a null list
                // gives null.
                _initSalesRepId = inputFilter.SalesRepIds?.Select(x => (long?)x).FirstOrDefault();
                _initWarehouseIds = inputFilter.WarehouseIds;
                _initCustomerId = inputFilter.CustomerId;
                // Writes the field directly, so no IncludeDraft notification is raised here.
                _includeDraft = inputFilter.IncludeDraft;
                ExcludeChannels = inputFilter.ExcludeChannels;
                // A null or empty channel list leaves _initChannelCustomerIds unset, so no channel
                // preselection happens.
                if (inputFilter.ChannelCustomerIds != null && inputFilter.ChannelCustomerIds.Any())
                {
                    _initChannelCustomerIds = inputFilter.ChannelCustomerIds;
                }
            }
        }

        /// <summary>
        /// Restores the selections passed in by InitViewParamsInternal, then runs the base
        /// initialization last so the first load sees them.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // Sales reps must be loaded before the preset rep id can be matched against SalesReps.
            await InitializeSalesRepsInternal();

            // The preset rep is applied only when the user may change the sales rep.
            if (_initSalesRepId.HasValue && CanChangeSalesRep)
            {
                var salesRep = SalesReps.FirstOrDefault(x => x.Id == _initSalesRepId);
                // If the id is not among SalesReps, the selection is left empty.
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
                if (salesRep != null)
                    SelectedSalesReps.Add(salesRep);
            }

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            if (_initWarehouseIds?.Count > 0)
            {
                // Keeps the warehouses whose Id is in the preset list; ids with no matching
                // warehouse are ignored.
                var selectedWarehouses = Warehouses.WhereInBy(_initWarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            if (_initChannelCustomerIds?.Count > 0)
            {
                // Channels without a CustomerId cannot match and are skipped.
                var selectedChannels = Channels
                    .Where(s => s.CustomerId != null)
                    .Where(s => _initChannelCustomerIds.Contains(s.CustomerId.Value))
                    .Select(s => s);

                SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(selectedChannels);
            }

            if (_initCustomerId.HasValue)
            {
                // Loads the full customer by id so the picker shows it as selected.
                SelectedCustomer = await _customerService.LoadById(_initCustomerId.Value);
            }

            return await base.InitializeInternal();
        }

        /// <summary>
        /// The Select is lazy, so each enumeration of the result resolves new row instances from
        /// the container.
        /// </summary>
        protected override IEnumerable<DailySalesSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<DailySalesSummaryListItemDto> items)
        {
            return items.Select(x =>
            {
                DailySalesSummaryReportItemViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<DailySalesSummaryReportItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });

        }

        /// <summary>
        /// Copies the current picker state into Filter before a search; reps and warehouses without
        /// an Id are dropped, and a null selection gives a null list.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.CustomerTypeId = SelectedCustomerType?.Id;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;
            Filter.IncludeDraft = IncludeDraft;
            Filter.ExcludeGiftCardSales = ExcludeGiftCardSales;
            Filter.ExcludeVoucherSales = ExcludeVoucherSales;
        }

        /// <summary>
        /// Resets the filter fields this class adds, turns off select-all, then reloads the data
        /// with the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            SelectedCustomer = null;
            SelectedCustomerType = null;
            IncludeDraft = false;
            ExcludeGiftCardSales = false;
            ExcludeVoucherSales = false;
            // An empty collection rather than null, so the next ApplySearchParams sends an empty
            // WarehouseIds list.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SearchItemViewModel.Clear();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {

            // Uses the same Filter as the row search, so the total matches the applied filter.
            Total = await _reportService.LoadDailySalesSummaryReportTotals(Filter);
        }

        /// <summary>
        /// Offers two columns, Date and Total Sales, both enabled by default, under the key
        /// "DailySalesSummaryReportColumns".
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            IList<ColumnSelectorItemViewModel> items = new List<ColumnSelectorItemViewModel>
            {
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Date", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total Sales", true),
            };
            return await ColumnSelector.Init(items, "DailySalesSummaryReportColumns", true);
        }

        /// <summary>
        /// Releases the column selector and detaches the item picker from this view model.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
            SearchItemViewModel.ParentViewModel = null;
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var response = await _customerService.SearchCustomersByName(filter, true);

            // Skip 0 marks a fresh search that replaces the list; any other Skip appends, so
            // Customers must already exist by then.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(response);
            }
            else
            {
                Customers.AddRange(response);
            }
            return response.Any();
        }

        private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
        {
            // Only the name part of the paging filter is sent to the service.
            var response = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
            // Materialized once, so the same list is both stored and checked for results.
            var list = response.ToArray();
            if (filter.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(list);
            }
            else
            {
                CustomerTypes.AddRange(list);
            }
            return list.Any();
        }

        private bool CanSearch()
        {
            // False when ListFilterDateRange is null or cannot search.
            return ListFilterDateRange?.CanSearch() == true;
        }

        /// <summary>
        /// Opens the sales transactions of the selected day, with the report's stores, reps and
        /// draft option; with no row it does nothing.
        /// </summary>
        private void OpenSalesTransactions()
        {
            if (SelectedModel?.Model == null)
                return;

            // Trims the row's time to midnight; DateTo is then 23:59:59 of the same day, so the
            // range covers exactly that day.
            var date = SelectedModel.Model.Date.Date;
            // Built from Filter as last applied, so it uses the warehouses and reps of the last
            // search, not unsearched picker changes.
            ViewParams["InputFilterParams"] = new SalesTransactionsFilter
            {
                DateFrom = date,
                DateTo = date.AddDays(1).AddSeconds(-1),
                WarehouseIds = Filter.WarehouseIds,
                SalesRepIds = Filter.SalesRepIds,
                IncludeDraft = Filter.IncludeDraft
            };

            _navigationExplorer.ShowSalesTransactionReport();
        }

        /// <summary>
        /// Does nothing if the save dialog is cancelled; otherwise it exports the applied Filter.
        /// </summary>
        private async Task ExportExcel()
        {
            var saveDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = "Daily-Sales-Summary-Report_" + DateTime.Now.ToString("dd-MM-yyyy_hh-mm-ss") + ".csv",
                DefaultExt = ".csv",
                Filter = "Excel Files|*.csv"
            };

            if (saveDialog.ShowDialog() == true)
            {

                var data = await _reportService.ExportXlsDailySalesSummary(Filter);
                // The stream is disposed asynchronously once the file has been written.
                await using var stream = data.OpenReadStream();
                await OMS.Utils.Extensions.StreamExtensions.WriteTo(stream, saveDialog.FileName);
                // The completion notice is published only after the file write has finished.
                Messenger.Publish(new NotificationMessage(Enums.Messages.NotificationMessages.ExportExcelCompleteMessage
                    , Messages.ExportExcelComplete));
            }
        }
    }
}
