/*
 * Drives the customer balance summary report on top of the sales-rep report base, turning each
 * page of customer rows into item view models that can be grouped, expanded and collapsed.
 * InitializeInternal loads company settings and warehouses and sets the default filter flags.
 * Before each search, ApplySearchParams copies the on-screen filter state into Filter. After each
 * search, MapSearchResultToItems and ActionAfterMapping build the rows, count them, link group
 * headers to their children and mark mismatches. Super admins can switch to a mismatch mode that
 * first fetches the mismatched customer ids and then searches only those ids in one large page.
 * Recalculation commands update those rows and the shared _mismatchMap as customers are fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.CustomerBalanceDetailReport;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base.Filter;

namespace OMS.ViewModels.Reports.CustomerBalanceSummaryReport
{
    public partial class CustomerBalanceSummaryReportViewModel : BaseSalesRepReportViewModel<CustomerDto, CustomerBalanceReportFilter,
        CustomerBalanceSummaryReportItemViewModel>
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CustomerService _customerService;
        /// <summary>
        /// Holds the same ReportDataSourceService instance that is handed to the base constructor;
        /// this class uses it for totals, Excel export, the mismatch query and recalculation.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        #region Props

        private string _customerName;
        private bool _onlyOpenBalance;
        private decimal _total;
        private bool _selectAll;
        private bool _qbBalance;
        private bool _showQbBalanceWarning;
        private bool _includeProformaInvoices;
        private bool _includeInReviewInvoices;
        /// <summary>
        /// The two default flags keep the company setting values captured in InitializeInternal, so
        /// ClearFilter restores the invoice flags to those settings rather than to false.
        /// </summary>
        private bool _includeProformaInvoicesDefault;
        private bool _includeInReviewInvoicesDefault;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private bool _showMismatchOnly;
        /// <summary>
        /// Keyed by customer id; filled when mismatch mode is entered and kept in step by
        /// RecalculateCustomerBalance. Null outside mismatch mode. ToDictionary throws if the
        /// service returns the same customer id twice.
        /// </summary>
        private Dictionary<long, Models.Shared.Customer.CustomerBalanceMismatchDto> _mismatchMap;
        /// <summary>
        /// Ids sent as Filter.Ids while in mismatch mode; when null, ApplySearchParams uses the
        /// normal filter branch.
        /// </summary>
        private IList<long> _mismatchCustomerIds;
        /// <summary>
        /// Running count of rows received across pages. It resets when a page starts at Skip 0 and
        /// is used as the item count only in mismatch mode.
        /// </summary>
        private int _realDbRowCount;

        #endregion

        public CustomerBalanceSummaryReportViewModel(
            ViewParams viewParams,
            CustomerService service,
            NavigationManager navigationManager,
            Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            CompanySettingsProvider companySettingsProvider,
            ReportDataSourceService reportDataSourceService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            NavigationExplorer navigationExplorer,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            WarehouseService warehouseService,
            DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            UserService userService)
            : base(viewParams, reportDataSourceService, navigationManager, messenger, salesRepService, securityManager,
                eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService,
                navigationExplorer)
        {
            // Most dependencies go straight to the base constructor; only those this class calls
            // itself are kept in fields.
            _companySettingsProvider = companySettingsProvider;
            _customerService = service;
            _reportService = reportDataSourceService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _warehouseService = warehouseService;
            ColumnSelector = columnSelector;
        }

        #region Commands

        public SimpleAsyncDelegateCommand OpenDetailReportCommand =>
            GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReportAsync);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

        public SimpleAsyncDelegateCommand ExportExcelWithParentsCommand =>
            GetAsyncCommand(() => ExportExcelWithParentsCommand, ExportExcelWithParentsAsync);

        /// <summary>
        /// Typed with the row view model, so the view passes the clicked row as the command
        /// parameter.
        /// </summary>
        public AsyncDelegateCommand<CustomerBalanceSummaryReportItemViewModel> RecalculateCustomerBalanceCommand =>
            GetAsyncCommand<AsyncDelegateCommand<CustomerBalanceSummaryReportItemViewModel>,
                CustomerBalanceSummaryReportItemViewModel>(() => RecalculateCustomerBalanceCommand,
                RecalculateCustomerBalance);

        public SimpleAsyncDelegateCommand ToggleMismatchModeCommand =>
            GetAsyncCommand(() => ToggleMismatchModeCommand, ToggleMismatchMode);

        public SimpleAsyncDelegateCommand RecalculateAllMismatchesCommand =>
            GetAsyncCommand(() => RecalculateAllMismatchesCommand, RecalculateAllMismatches);


        #endregion

        #region Proprties

        public string CustomerName
        {
            get => _customerName;
            set
            {
                _customerName = value;
                RaisePropertyChanged(() => CustomerName);
            }
        }

        private bool _isAllExpanded = true;
        public bool IsAllExpanded => _isAllExpanded;

        public bool OnlyOpenBalance
        {
            get => _onlyOpenBalance;
            set
            {
                _onlyOpenBalance = value;
                RaisePropertyChanged(() => OnlyOpenBalance);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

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
        /// Feeds Filter.ExcludeInReviewInvoicesFromPaymentTransactions when the next search runs;
        /// ShowQbBalanceWarning copies it only after a page is mapped, so the warning follows the
        /// last search, not the current checkbox.
        /// </summary>
        public bool QbBalance
        {
            get => _qbBalance;
            set
            {
                _qbBalance = value;
                RaisePropertyChanged(() => QbBalance);
            }
        }

        public bool ShowQbBalanceWarning
        {
            get => _showQbBalanceWarning;
            set
            {
                _showQbBalanceWarning = value;
                RaisePropertyChanged(() => ShowQbBalanceWarning);
            }
        }

        /// <summary>
        /// ClearFilter and InitializeInternal write the backing fields of the two invoice flags
        /// directly instead of going through these setters.
        /// </summary>
        public bool IncludeProformaInvoices
        {
            get => _includeProformaInvoices;
            set
            {
                _includeProformaInvoices = value;
                RaisePropertyChanged(() => IncludeProformaInvoices);
            }
        }
        public bool IncludeInReviewInvoices
        {
            get => _includeInReviewInvoices;
            set
            {
                _includeInReviewInvoices = value;
                RaisePropertyChanged(() => IncludeInReviewInvoices);
            }
        }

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
        /// Read-only to the view; SelectionChanged recomputes it and ClearFilter resets it.
        /// </summary>
        public bool SelectAll => _selectAll;
        public bool ShowCustomerDisplayName { get; set; }
        public bool ShowCustomerDisplayNameOnReports { get; set; }

        /// <summary>
        /// Evaluates to false when there is no current user.
        /// </summary>
        public bool IsSuperAdmin => SecurityManager.CurrentUser?.IsSuperAdmin == true;
        public bool ShowMismatchOnly => _showMismatchOnly;

        #endregion

        #region Methods

        /// <summary>
        /// Only selectable rows are checked. When no row is selectable, All over an empty sequence
        /// returns true, so SelectAll becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.Where(x => x.IsSelectable).All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sales reps load first, then settings. Warehouses are limited to StoreLocations unless
        /// the setting allows every type, in which case null is passed. The base initialization
        /// runs last, after all filter defaults are in place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InitializeSalesRepsInternal();
            var settings = await _companySettingsProvider.Get();
            var warehouses =
                await _warehouseService.GetAllByAllocationType(settings.ShowWarehouseTypeStoreInStoreDropdown
                    ? null
                    : WarehouseAllocationType.StoreLocations);
            Warehouses = new(warehouses);
            OnlyOpenBalance = true;
            // Sets the fields without raising PropertyChanged, and records the same values as the
            // defaults that ClearFilter restores.
            _includeProformaInvoices = _includeProformaInvoicesDefault = settings.IncludeProformaInvoicesInCustomerBalance;
            _includeInReviewInvoices = _includeInReviewInvoicesDefault = settings.IncludeInReviewInvoicesInCustomerBalance;
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnCustomerList;
            RaisePropertyChanged(() => ShowCustomerDisplayName);
            ShowCustomerDisplayNameOnReports = settings.ShowCustomerDisplayNameOnReports;
            return await base.InitializeInternal();
        }

        /// <summary>
        /// In mismatch mode one request asks for up to 100000 rows, so the whole list of mismatched
        /// customers loads as a single page.
        /// </summary>
        protected override long Take => _showMismatchOnly ? 100000 : base.Take;

        /// <summary>
        /// In mismatch mode the count reported is the number of rows actually received, not the
        /// base class's count.
        /// </summary>
        protected override int GetItemsCount()
        {
            return _showMismatchOnly ? _realDbRowCount : base.GetItemsCount();
        }

        /// <summary>
        /// Select is deferred, so a new item is resolved from the container each time the sequence
        /// is enumerated. GroupName replaces SyntheticName only when it is non-null, while
        /// GroupBalance is always copied.
        /// </summary>
        protected override IEnumerable<CustomerBalanceSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<CustomerDto> items)
        {
            return items.Select(x =>
            {
                var i = DependencyContainer.Resolve<CustomerBalanceSummaryReportItemViewModel>();
                i.ParentViewModel = this;
                i.Model = x;
                i.RowType = (CustomerBalanceRowType)x.RowType;
                i.IndentLevel = x.IndentLevel;
                i.GroupCustomerId = x.GroupCustomerId;
                if (x.GroupName != null)
                    i.SyntheticName = x.GroupName;
                i.SyntheticBalance = x.GroupBalance;
                return i;
            });
        }

        /// <summary>
        /// Example: a first page of 50 rows at Skip 0 sets the count to 50, and the next page at
        /// Skip 50 adds 50 more, giving 100.
        /// </summary>
        protected override async Task<bool> ActionAfterMapping(
            IList<CustomerBalanceSummaryReportItemViewModel> items)
        {
            await base.ActionAfterMapping(items);
            ShowQbBalanceWarning = QbBalance;

            if (Filter.Skip == 0)
                _realDbRowCount = 0;
            _realDbRowCount += items.Count;

            // Headers are linked only to the rows in the list passed here, before any mismatch
            // marks are applied.
            BuildGroupChildren(items);

            // Apply mismatch states to new items
            if (_showMismatchOnly && IsSuperAdmin && _mismatchMap != null)
                ApplyMismatchStatesToItems(items);

            return true;
        }

        /// <summary>
        /// Runs after the base parameters are applied, so the values set here override anything the
        /// base wrote to the same fields.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            if (_showMismatchOnly && IsSuperAdmin && _mismatchCustomerIds != null)
            {
                // Mismatch mode: override all filters to get only mismatched customers
                Filter.Number = null;
                // Rep, warehouse and name filters are cleared and OnlyOpenBalance is turned off,
                // so every listed mismatched customer is returned. The three invoice flags are
                // kept, so balances are computed the same way as in the mismatch query.
                Filter.SalesRepIds = null;
                Filter.OnlyOpenBalance = false;
                Filter.ExcludeInReviewInvoicesFromPaymentTransactions = QbBalance;
                Filter.IncludeProformaInvoices = IncludeProformaInvoices;
                Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
                Filter.WarehouseIds = null;
                Filter.AltSalesRepIds = null;
                Filter.Ids = _mismatchCustomerIds;
            }
            else
            {
                // Ids is reset so a list left over from mismatch mode does not restrict a normal
                // search.
                Filter.Ids = null;
                Filter.Number = CustomerName;
                Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                Filter.OnlyOpenBalance = OnlyOpenBalance;
                Filter.ExcludeInReviewInvoicesFromPaymentTransactions = QbBalance;
                Filter.IncludeProformaInvoices = IncludeProformaInvoices;
                Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
                // Warehouse ids are de-duplicated and sent as an array; rep ids are passed as
                // lists without de-duplication.
                Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToArray();
                Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            }
        }

        /// <summary>
        /// Resets this class's state after the base reset. _mismatchCustomerIds is left as it is,
        /// but with _showMismatchOnly false ApplySearchParams ignores it. RefreshData runs last so
        /// the list reloads with the cleared values.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            CustomerName = null;
            OnlyOpenBalance = true;
            _qbBalance = false;
            RaisePropertyChanged("QbBalance");
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            _includeProformaInvoices = _includeProformaInvoicesDefault;
            RaisePropertyChanged("IncludeProformaInvoices");
            _includeInReviewInvoices = _includeInReviewInvoicesDefault;
            RaisePropertyChanged("IncludeInReviewInvoices");
            _selectAll = false;
            RaisePropertyChanged("SelectAll");
            _showMismatchOnly = false;
            RaisePropertyChanged("ShowMismatchOnly");
            _mismatchMap = null;
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Works on a deep copy so that setting ExcludeChildren for the total does not change
            // the shared Filter used by the list search.
            var filter = Filter.DeepClone();
            filter.ExcludeChildren = true;
            Total = await _reportService.LoadCustomerBalanceSummaryTotals(filter);
        }

        /// <summary>
        /// Five columns, all shown by default, registered under the
        /// CustomerBalanceSummaryReportColumns key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns =
                new List<ColumnSelectorItemViewModel>
                {
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Phone", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Rep", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Alternative Rep", true)
                };

            return await ColumnSelector.Init(columns, "CustomerBalanceSummaryReportColumns",
                true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        private Task ExportExcelAsync() => ExportExcelInternalAsync(false);
        private Task ExportExcelWithParentsAsync() => ExportExcelInternalAsync(true);

        private async Task ExportExcelInternalAsync(bool showParentsColumn)
        {
            // If the save dialog is cancelled, the method returns before Filter is touched.
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "CustomerBalanceSummaryReport" };
            if (saveFileDialog.ShowDialog() != true)
                return;

            // Writes to the shared Filter, so the parents-column choice stays set after the
            // export.
            Filter.ShowParentsColumn = showParentsColumn;
            await using var spreadsheet = await _reportService.BuildCustomerBalanceSummaryExcelReport(Filter);
            // File.Create overwrites an existing file of the same name. Both the report stream and
            // the file are disposed through await using.
            await using var stream = System.IO.File.Create(saveFileDialog.FileName);
            await spreadsheet.CopyToAsync(stream);
        }

        /// <summary>
        /// Navigates to the AR Detail Report for the customer(s) represented by the selected list item.
        /// Builds a CustomerBalanceDetailFilter with the current date, customer ID, and sales rep IDs,
        /// passes it via ViewParams, and navigates to the detail report view.
        /// </summary>
        private async Task OpenDetailReportAsync()
        {
            if (SelectedModel == null)
                return;

            // Grouped rows carry GroupCustomerId, which takes priority over the row's own Id.
            var customerId = SelectedModel.GroupCustomerId ?? SelectedModel.Id;
            if (!customerId.HasValue)
                return;

            var customer = await _customerService.LoadById(customerId.Value, false, false);

            // For a child row, the detail report is asked to exclude children.
            var isChildRow = SelectedModel.RowType == CustomerBalanceRowType.Child;

            // Rep and warehouse ids come from the last applied Filter, while the invoice flags
            // come from the current on-screen properties. Alternative reps come from the selected
            // row, or an empty list when the row has none.
            var filter = new CustomerBalanceDetailFilter
            {
                DateTo = DateTimeHelper.CutFilterDate(DateTime.UtcNow),
                CustomerId = customerId,
                SalesRepIds = Filter.SalesRepIds,
                AltSalesRepIds = !SelectedModel.AltSalesReps.IsEmpty()
                    ? SelectedModel.AltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList()
                    : new List<long>(),
                WarehouseIds = Filter.WarehouseIds,
                OpenBalanceOnly = OnlyOpenBalance,
                IncludeInReviewInvoices = IncludeInReviewInvoices,
                IncludeProformaInvoices = IncludeProformaInvoices,
                ExcludeInReviewInvoicesFromPaymentTransactions = QbBalance,
                ExcludeChildren = isChildRow
            };

            ViewParams["InputFilterParams"] = filter;
            ViewParams["InputModel"] = customer;

            // These values are placed in ViewParams before navigation, so they must be set before
            // ShowCustomerBalanceDetail is called.
            ViewParams["IsCollectionReport"] = false;
            _navigationExplorer.ShowCustomerBalanceDetail();
        }

        #endregion

        #region Expand / Collapse

        /// <summary>
        /// Walks the rows in order and attaches each row indented deeper than the last header to
        /// that header. The first row at the header's level or shallower ends the group, and later
        /// rows attach to the nearest enclosing header, if any. A nested header is attached to its
        /// parent and becomes the new current header, so a grandchild attaches only to its nearest
        /// header. Every header starts
        /// expanded, which matches the rows being visible after a load.
        /// </summary>
        private void BuildGroupChildren(IList<CustomerBalanceSummaryReportItemViewModel> items)
        {
            if (items == null || items.Count == 0)
                return;

            // The stack holds the chain of open headers, with the deepest on top.
            var headers = new Stack<CustomerBalanceSummaryReportItemViewModel>();

            foreach (var item in items)
            {
                // Example with indents: header A 0, row b 1, header C 1, row d 2, row e 1. b goes
                // to A, C goes to A, d goes to C, and e pops C because 1 <= 1, so e goes to A.
                while (headers.Count > 0 && item.IndentLevel <= headers.Peek().IndentLevel)
                    headers.Pop();

                if (headers.Count > 0)
                    headers.Peek().GroupChildren.Add(item);

                if (item.RowType == CustomerBalanceRowType.GroupHeader)
                {
                    item.IsGroupExpanded = true;
                    // Each time a header is seen it gets a new list, replacing children from any
                    // earlier build.
                    item.GroupChildren = new List<CustomerBalanceSummaryReportItemViewModel>();
                    headers.Push(item);
                }
            }
        }

        private void ExpandAll()
        {
            foreach (var item in Items)
            {
                item.IsVisible = true;
                if (item.RowType == CustomerBalanceRowType.GroupHeader)
                {
                    item.IsGroupExpanded = true;
                }
            }
        }

        /// <summary>
        /// Root rows and header rows keep their visibility; only other rows are hidden.
        /// </summary>
        private void CollapseAll()
        {
            foreach (var item in Items)
            {
                if (item.RowType == CustomerBalanceRowType.GroupHeader)
                {
                    item.IsGroupExpanded = false;
                }
                else if (item.RowType != CustomerBalanceRowType.Root)
                {
                    item.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// The command parameter is the header row to toggle.
        /// </summary>
        public DelegateCommand ToggleGroupCommand =>
            GetCommand<DelegateCommand, CustomerBalanceSummaryReportItemViewModel>(() => ToggleGroupCommand,
                ToggleGroupExpansion, null);

        /// <summary>
        /// Rows that are not headers, or headers without a children list, are ignored.
        /// </summary>
        public void ToggleGroupExpansion(CustomerBalanceSummaryReportItemViewModel groupHeader)
        {
            if (groupHeader.RowType != CustomerBalanceRowType.GroupHeader || groupHeader.GroupChildren == null)
                return;

            var expanded = !groupHeader.IsGroupExpanded;
            groupHeader.IsGroupExpanded = expanded;

            if (expanded)
            {
                // The recursion goes only into nested headers that are still expanded. A collapse
                // marks nested headers collapsed, so expanding again shows just the direct
                // children until each nested header is expanded.
                SetChildrenVisibility(groupHeader.GroupChildren, true, groupHeader);
            }
            else
            {
                // Collapsing hides the children, with the rows under nested headers, and marks
                // nested headers collapsed; deeper rows stay hidden until each nested header is
                // expanded again.
                SetChildrenVisibility(groupHeader.GroupChildren, false, groupHeader);
                foreach (var child in groupHeader.GroupChildren)
                {
                    if (child.RowType == CustomerBalanceRowType.GroupHeader)
                        child.IsGroupExpanded = false;
                }
            }
        }

        /// <summary>
        /// Sets visibility on each child, then descends only through expanded nested headers.
        /// Children of collapsed headers keep their current state.
        /// </summary>
        private void SetChildrenVisibility(List<CustomerBalanceSummaryReportItemViewModel> children, bool visible,
            CustomerBalanceSummaryReportItemViewModel parentHeader)
        {
            foreach (var child in children)
            {
                child.IsVisible = visible;

                if (child.RowType == CustomerBalanceRowType.GroupHeader && child.GroupChildren != null &&
                    child.IsGroupExpanded)
                {
                    SetChildrenVisibility(child.GroupChildren, visible, child);
                }
            }
        }

        #endregion

        #region Mismatch Mode

        private async Task ToggleMismatchMode()
        {
            // The flag flips before the role check, so it also flips for users who are not super
            // admins.
            _showMismatchOnly = !_showMismatchOnly;
            RaisePropertyChanged("ShowMismatchOnly");
            // This branch runs on entering mismatch mode; users who are not super admins always
            // take the exit branch.
            if (_showMismatchOnly && IsSuperAdmin)
            {
                // Entering mismatch mode: fetch mismatches FIRST, then search
                var detailFilter = new CustomerBalanceDetailFilter
                {
                    IncludeProformaInvoices = IncludeProformaInvoices,
                    IncludeInReviewInvoices = IncludeInReviewInvoices,
                    ExcludeInReviewInvoicesFromPaymentTransactions = QbBalance
                };

                var mismatches = await _reportService.LoadCustomerBalanceMismatches(detailFilter);
                _mismatchMap = mismatches.ToDictionary(m => m.CustomerId);
                _mismatchCustomerIds = mismatches.Select(m => m.CustomerId).ToList();

                // If no mismatches found, show empty list instead of unfiltered results
                if (_mismatchCustomerIds.Count == 0)
                {
                    // Returns without calling RefreshData, so no search runs and the list stays
                    // empty.
                    Items.Clear();
                    _mismatchMap = null;
                    _mismatchCustomerIds = null;
                    return;
                }
            }
            else
            {
                // Exiting mismatch mode: clear mismatch filter and reset states
                _mismatchMap = null;
                _mismatchCustomerIds = null;
            }

            // The search then runs through ApplySearchParams, Take and GetItemsCount, which read
            // the flag and the id list set above.
            await RefreshData();
        }

        /// <summary>
        /// Only header and root rows are marked. Rows with no id fall back to 0 and are skipped,
        /// and customers missing from the map keep their current state.
        /// </summary>
        private void ApplyMismatchStatesToItems(IList<CustomerBalanceSummaryReportItemViewModel> items)
        {
            foreach (var item in items)
            {
                var customerId = item.GroupCustomerId ?? item.Id ?? 0;
                if (item.RowType == CustomerBalanceRowType.GroupHeader || item.RowType == CustomerBalanceRowType.Root)
                {
                    if (customerId != 0 && _mismatchMap.TryGetValue(customerId, out var mismatch))
                    {
                        item.MismatchState = MismatchState.Mismatch;
                        item.SummaryBalance = mismatch.SummaryBalance;
                        item.DetailBalance = mismatch.DetailBalance;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null row, a row with no id, or a row that is neither a header nor a
        /// root. Otherwise the check runs for that single customer with the current invoice flags.
        /// </summary>
        private async Task<bool> RecalculateCustomerBalance(CustomerBalanceSummaryReportItemViewModel item)
        {
            var customerId = item?.GroupCustomerId ?? item?.Id;
            if (customerId == null)
                return false;

            if (item.RowType != CustomerBalanceRowType.GroupHeader && item.RowType != CustomerBalanceRowType.Root)
                return false;

            var detailFilter = new CustomerBalanceDetailFilter
            {
                CustomerId = customerId,
                IncludeProformaInvoices = IncludeProformaInvoices,
                IncludeInReviewInvoices = IncludeInReviewInvoices,
                ExcludeInReviewInvoicesFromPaymentTransactions = QbBalance
            };

            var result = await _reportService.RecalculateAndCheckCustomerBalance(detailFilter);

            // A non-empty result means the balances still differ; only the first entry's balances
            // are shown and stored.
            if (result != null && result.Count > 0)
            {
                var mismatch = result.First();
                item.MismatchState = MismatchState.StillMismatch;
                item.SummaryBalance = mismatch.SummaryBalance;
                item.DetailBalance = mismatch.DetailBalance;

                // The map is updated only while it exists, which means only in mismatch mode.
                if (_mismatchMap != null)
                    _mismatchMap[customerId.Value] = mismatch;
            }
            else
            {
                // An empty or null result marks the row Fixed with zeroed balances and removes the
                // customer from the map.
                item.MismatchState = MismatchState.Fixed;
                item.SummaryBalance = 0;
                item.DetailBalance = 0;

                if (_mismatchMap != null)
                    _mismatchMap.Remove(customerId.Value);
            }

            return true;
        }

        private async Task RecalculateAllMismatches()
        {
            if (Items == null || _mismatchMap == null || _mismatchMap.Count == 0)
                return;

            // Copied with ToList before the loop, because recalculation changes MismatchState.
            // Only rows still in the Mismatch state are selected, so rows already marked
            // StillMismatch or Fixed are skipped.
            var mismatchedItems = Items
                .Where(x => (x.RowType == CustomerBalanceRowType.GroupHeader || x.RowType == CustomerBalanceRowType.Root)
                            && x.MismatchState == MismatchState.Mismatch)
                .ToList();

            // Customers are recalculated one after another, each awaited before the next starts.
            foreach (var item in mismatchedItems)
            {
                await RecalculateCustomerBalance(item);
            }
        }

        #endregion
    }
}
