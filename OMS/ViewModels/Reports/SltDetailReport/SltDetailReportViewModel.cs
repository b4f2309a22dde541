/*
 * Backs a report screen that lists SltDetailListItemDto rows filtered by date range, vendor, order
 * number and warehouses, and can export them to Excel. InitializeInternal loads the date-range
 * child and all warehouses, then restores any filter passed in through view parameters before base
 * initialization runs. ApplySearchParams copies the on-screen selections into Filter, which
 * ExportExcel also sends to the report service. The vendor and warehouse dropdowns are filled page
 * by page: a page with Skip 0 replaces the list and later pages append to it. Row view models are
 * resolved from the container and point back to this instance, which tracks whether every row is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client.Services;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Navigation;
using NLog;

namespace OMS.ViewModels.Reports.SltDetailReport
{
    /// <summary>
    /// List view model whose generic arguments are the row DTO, the filter object and the per-row
    /// view model built in MapSearchResultToItems.
    /// </summary>
    public class SltDetailReportViewModel :
        ListViewModel<SltDetailListItemDto, SltDetailReportFilter, SltDetailReportItemViewModel>
    {
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Replaced when a vendor search starts at Skip 0 and appended to for later pages.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private string _orderNumber;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        /// <summary>
        /// Written only by SelectionChanged and ClearFilter; SelectAll exposes it read-only.
        /// </summary>
        private bool _selectAll;

        public SltDetailReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorService vendorService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            ICheckAdminVerificationManager checkAdminVerificationManager) :
            base(viewParams, service, navigationManager, messenger)
        {
            this._reportService = service;
            this._vendorService = vendorService;
            this._warehouseService = warehouseService;
            this._dialogHelper = dialogHelper;
            this._transactionNavigationHelper = transactionNavigationHelper;
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // Links the date-range child back to this view model; CanSearch delegates to that
            // child.
            ListFilterDateRange.ParentViewModel = this;
            _checkAdminVerificationManager = checkAdminVerificationManager;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
            GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
        #endregion Commands

        #region Properties

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            private set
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
            private set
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

        public bool SelectAll => _selectAll;

        #endregion

        #region Methods
        
        /// <summary>
        /// SelectAll becomes true only when every row in Items is selected; for an empty Items, All
        /// returns true. Command availability is then re-evaluated through RaiseCanExecuteChanged.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A fresh Guid on every call means the id never matches an earlier one, even for identical
        /// view parameters.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Filter passed in by the caller, or null when none was given; it is read only in
        /// InitializeInternal.
        /// </summary>
        private SltDetailReportFilter _initFilter = null;

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<SltDetailReportFilter>("InputFilterParams"))
                _initFilter = ViewParams.Get<SltDetailReportFilter>("InputFilterParams");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The child is initialized before its DateRange is replaced below, so the incoming
            // dates are applied to an initialized child.
            await ListFilterDateRange.Initialize();

            //Starting dropdown values
            var warehouses = await _warehouseService.GetAll(true);
            // The full warehouse list is loaded up front so incoming WarehouseIds can be matched
            // against it.
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // Either date alone is enough: with DateFrom set and DateTo null, the range gets a
            // StartDate and a null EndDate.
            if (_initFilter?.DateFrom != null || _initFilter?.DateTo != null)
            {
                ListFilterDateRange.DateRange = new DateRange(null, null)
                {
                    StartDate = _initFilter.DateFrom,
                    EndDate = _initFilter.DateTo,
                };
            }

            if (_initFilter?.WarehouseIds?.Any() == true)
            {
                // Keeps the loaded warehouses whose Id matches an incoming id, so the selected
                // items are the same instances that appear in Warehouses.
                var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            if (_initFilter?.VendorId != null)
            {
                // Id -1 becomes a locally built "NO Vendor" entry with no service call; any other
                // id is fetched and mapped to its Id and DisplayName.
                if (_initFilter.VendorId == -1)
                {
                    SelectedVendor = new VendorListDto { Id = -1, Name = "NO Vendor" };
                }
                else
                {
                    var vendor = await _vendorService.Get(_initFilter.VendorId.Value);
                    SelectedVendor = new VendorListDto { Id = vendor.Id, Name = vendor.DisplayName };
                }
            }

            // Base initialization runs last, after every restored selection is in place.
            return await base.InitializeInternal();
        }

        protected override IEnumerable<SltDetailReportItemViewModel> MapSearchResultToItems(
            IEnumerable<SltDetailListItemDto> items)
        {
            // Select is deferred, so row view models are resolved from the container when the
            // result is enumerated, and again on any re-enumeration.
            return items.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SltDetailReportItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            });
        }
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // With no date range set, both dates are null. A VendorId of -1 from the "NO Vendor"
            // entry passes through unchanged.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.Number = OrderNumber;
            // Warehouses without an Id are dropped. A null SelectedWarehouses yields null
            // WarehouseIds, while an empty collection yields an empty list.
            Filter.WarehouseIds =
                SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();              
        }

        protected override async Task ClearFilter()
        {
            // Resets every value ApplySearchParams reads, then reloads the data.
            SelectedVendor = null;
            OrderNumber = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            // The backing field is reset directly because SelectAll has no setter.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            ListFilterDateRange?.Clear();

            await RefreshData();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Builds six column entries in display order. A new item is resolved from the
            // container before each Map, so the reused variable never maps one instance twice.
            var columnSelectorItems = new List<ColumnSelectorItemViewModel>();
            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Order Type");

            columnSelectorItems.Add(item);
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Order Date");

            columnSelectorItems.Add(item);
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Order Number");

            columnSelectorItems.Add(item);
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Vendor");

            columnSelectorItems.Add(item);
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Items");

            columnSelectorItems.Add(item);
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Store");

            columnSelectorItems.Add(item);

            // The list is registered under the "SltDetailReportColumns" key.
            return await ColumnSelector.Init(columnSelectorItems, "SltDetailReportColumns");
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The column selector is torn down after the base teardown.
            ColumnSelector?.Destroy();
        }
        #endregion Methods

        #region Utils

        /// <summary>
        /// Returns whether the page had any vendors; an empty later page returns false and leaves
        /// the list unchanged.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter
                .FromNameFilter(filter.GetNameFilter(),
                    activeState: ActiveState.Undefined));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // ToArray enumerates the search result once, so Any and AddRange do not re-run it.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        private bool CanSearch()
        {
            // Returns false when there is no date-range child; otherwise the child decides.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            // The default file name is the current local time in the given pattern, whose hour
            // field uses a 12-hour clock.
            var dialog = new SaveFileDialog
            {
                Filter = Core.Constants.UI.ExportExcelDialogFilter,
                FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss"),
                DefaultExt = ".xlsx"
            };

            // ShowDialog returns a nullable bool; cancelling or closing the dialog returns without
            // exporting.
            if (dialog.ShowDialog() != true)
                return;

            // FileMode.Create overwrites an existing file. Filter is passed as it stands, and in
            // this class only ApplySearchParams writes it.
            await using (var fileStream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write))
            {
                await using var reportStream =
                    await _reportService.BuildSltDetailExcelReport(Filter);
                await reportStream.CopyToAsync(fileStream);
            }

            // The message appears only after both streams have been disposed.
            _dialogHelper.ShowMessage("Data exported to file");
        }

        protected void OpenSelectedItem()
        {
            // Nothing opens without a selected row that has an OrderType; its value and the row Id
            // select the transaction.
            if (SelectedModel == null || SelectedModel.OrderType == null)
                return;

            _transactionNavigationHelper
                .OpenTransaction(SelectedModel.OrderType.Value, SelectedModel.Id);
        }
        #endregion Utils
    }
}
