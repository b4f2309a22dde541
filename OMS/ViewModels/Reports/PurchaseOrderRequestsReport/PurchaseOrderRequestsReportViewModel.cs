/*
 * Drives the purchase-order requests report screen. ApplySearchParams copies the filter inputs
 * (date range, vendor, order number and warehouses) into Filter, the base list class runs the
 * search, and each result DTO is wrapped in a row view model that points back here.
 * RefreshCounters then loads the amount totals for the same Filter. Row selection reports back
 * through SelectionChanged, which keeps the read-only SelectAll flag and command states current.
 * Excel export asks for a target file, sends either the selected row ids or null together with
 * Filter to the report service, and writes the returned stream to disk.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter.Reports.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client.Services;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Vendor;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;

namespace OMS.ViewModels.Reports.PurchaseOrderRequestsReport
{
    public class PurchaseOrderRequestsReportViewModel : ListViewModel<PORequestReportListItemDto, PORequestReportFilter, PurchaseOrderRequestsReportItemViewModel>
    {
        #region Fields

        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// The same instance is passed to the base class as its search service; it is kept here
        /// with its concrete type for the totals and the export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private string _orderNumber;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Null until it is set, and then ApplySearchParams sends a null WarehouseIds; ClearFilter
        /// puts an empty collection in its place.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private decimal _totalAmount;
        private decimal _totalOrderAmounts;
        /// <summary>
        /// Changed only by SelectionChanged and by ClearFilter; there is no setter.
        /// </summary>
        private bool _selectAll;

        #endregion


        #region Ctor

        public PurchaseOrderRequestsReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorService vendorService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _vendorService = vendorService;
            _warehouseService = warehouseService;

            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // The date-range filter gets its link back to this report in the constructor, before
            // InitializeInternal calls its Initialize.
            ListFilterDateRange.ParentViewModel = this;
        }
        #endregion


        #region Commands
        /// <summary>
        /// Serves paged vendor lookup; SearchVendorsByName replaces or extends Vendors depending on
        /// filter.Skip.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        #endregion

        #region Properties
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                _selectedVendor = value;
                RaisePropertyChanged(() => SelectedVendor);
            }
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set
            {
                _orderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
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

        public decimal TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value;
                RaisePropertyChanged(() => TotalAmount);
            }
        }

        public decimal TotalOrderAmounts
        {
            get => _totalOrderAmounts;
            set
            {
                _totalOrderAmounts = value;
                RaisePropertyChanged(() => TotalOrderAmounts);
            }
        }

        /// <summary>
        /// True only when every row is selected as of the last SelectionChanged; it is also true
        /// for an empty list, because All returns true on an empty sequence.
        /// </summary>
        public bool SelectAll => _selectAll;
        #endregion

        public void SelectionChanged()
        {
            // Example: with three rows and two selected, All gives false; once the third is
            // selected it gives true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Selection has changed, so commands are asked to re-evaluate whether they can run.
            RaiseCanExecuteChanged();
        }

        #region Abstract methods
        protected async override Task<bool> InitializeInternal()
        {
            // Base setup runs first, then the date range is initialized, then the warehouse
            // choices load.
            await base.InitializeInternal();
            ListFilterDateRange.Initialize();
            var wareohouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(wareohouses);
            // The Warehouses setter has already raised this, so the notification fires twice.
            RaisePropertyChanged(() => Warehouses);
            return true;
        }

        /// <summary>
        /// Select is deferred, so a new row is resolved and linked every time the returned sequence
        /// is enumerated.
        /// </summary>
        protected override IEnumerable<PurchaseOrderRequestsReportItemViewModel> MapSearchResultToItems(IEnumerable<PORequestReportListItemDto> items)
        {
            return items.Select(x =>
            {
                var ce = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderRequestsReportItemViewModel>();
                // Gives the row its route back to SelectionChanged.
                ce.ParentViewModel = this;
                ce.Model = x;
                return ce;
            });
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first; this report's own filter fields are set
            // afterwards.
            base.ApplySearchParams();
            // The null-conditional chain leaves DateFrom and DateTo null when there is no range.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.Number = OrderNumber;
            // Warehouses without an Id are dropped. For example, selected ids 3, null and 7 become
            // [3, 7]; no collection gives null, and an empty one gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue)?.Select(x => x.Id.Value)?.ToList();
        }

        /// <summary>
        /// Resets the vendor, order number, warehouses, date range and select-all flag, then
        /// reloads so the rows and totals match the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedVendor = null;
            OrderNumber = null;
            // An empty collection rather than null, so the next search sends an empty WarehouseIds
            // list.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ListFilterDateRange?.Clear();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            await RefreshData();
        }

        /// <summary>
        /// Uses Filter as last applied. A null result leaves the previous totals showing.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var result = await _reportService.LoadPORequestReportTotals(Filter);
            if (result == null)
            {
                return;
            }

            TotalAmount = result.TotalAmount;
            TotalOrderAmounts = result.TotalOrderAmount;
        }

        /// <summary>
        /// Ten columns in display order, each resolved fresh from the container and mapped by its
        /// caption.
        /// </summary>
        protected async override Task<bool> InitColumnPicker()
        {
            var list = new List<ColumnSelectorItemViewModel>();
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Date"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Source Number"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Vendor"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Name"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Description"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Qty"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Cost"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total Amount"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Amount"));
            list.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store"));

            return await ColumnSelector.Init(list, "PurchaseOrderRequestsReportColumns", onlyMapped: true);
        }

        /// <summary>
        /// Base teardown runs first, then the column picker, which may be null.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }
        #endregion

        #region Events

        #endregion

        #region Private methods

        /// <summary>
        /// A Skip of 0 starts a new search and replaces the list; any other Skip appends the next
        /// page. The return value says whether this page had any results.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(result);
            }
            else
            {
                // Vendors must already exist from an earlier call with Skip 0, or this throws.
                Vendors.AddRange(result);
            }

            return result.Any();
        }

        private bool CanSearch()
        {
            // False when there is no date-range filter; otherwise the date-range filter decides.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Set while an export of the selected rows only is being made.
        /// </summary>
        private bool IncludeSelectedOnly { get; set; }

        /// <summary>
        /// The ids of the selected rows while only those are exported; null exports the whole
        /// filtered report.
        /// </summary>
        private IList<long> GetExportParams()
        {
            return IncludeSelectedOnly
                ? Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList()
                : null;
        }

        /// <summary>
        /// Returns without exporting when the dialog is cancelled, because ShowDialog then gives
        /// false or null.
        /// </summary>
        private async Task ExportExcel()
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel File|*.xlsx";
            fileDialog.Title = "Save Excel File";
            fileDialog.FileName = "PurchaseOrderRequestsReport.xlsx";

            if (fileDialog.ShowDialog() is not true)
            {
                return;
            }

            // Selected-only mode turns on only if at least one selected row has an Id; otherwise
            // GetExportParams returns null and the whole filtered report is exported.
            IncludeSelectedOnly = Items.Any(x => x.Selected && x.Id.HasValue);
            // The ids are read while the flag is set; await using disposes the returned stream
            // when the method ends, after the file copy.
            await using var stream = await _reportService.ExportExcel(GetExportParams(), Filter);
            IncludeSelectedOnly = false;
            // FileMode.Create overwrites any existing file at the chosen path.
            using (FileStream fileStream = new FileStream(fileDialog.FileName, FileMode.Create))
            {
                // A synchronous copy from the stream's current position into the file.
                stream.CopyTo(fileStream);
            }
        }
        #endregion
    }
}
