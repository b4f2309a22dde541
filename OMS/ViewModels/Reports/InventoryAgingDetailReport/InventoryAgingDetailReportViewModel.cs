/*
 * Runs the inventory aging detail report screen. Results can be filtered by date range, item,
 * warehouses, aging bucket and a hide-zero-quantity switch. These filters can be pre-filled from
 * an init model passed in the view params. Warehouse choices are loaded according to a company
 * setting. Results become row view models linked back to this report, totals come from a separate
 * call, and the grid columns are defined here. Selection tracking and Excel export follow the same
 * pattern as the other report screens: a partial selection exports only the selected ids. Because
 * GetHashId returns a new Guid on every call, no two calls ever produce equal ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OMS.Shared.Common.Extensions;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.Reports.Inventory;
using OMS.Models.Shared.Reports.Enums;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Core.Providers;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.Reports.InventoryAgingDetailReport
{
    public class InventoryAgingDetailReportViewModel : ListViewModel<InventoryAgingDetailReportItemDto,
        InventoryAgingDetailReportFilter, InventoryAgingDetailReportItemViewModel>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        
        /// <summary>
        /// Null until an init model supplies warehouses or ClearFilter runs; while it is null,
        /// WarehouseIds in the filter stays null.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private InventoryAging? _selectedAging;
        private bool _onlyItemsWithNotZeroQty;
        private decimal _totalAmount;
        private decimal _totalQty;
        /// <summary>
        /// Set only in InitViewParamsInternal when the view params carry an "InputModel" entry; if
        /// it is still null when InitializeInternal runs, the defaults path is taken.
        /// </summary>
        private InventoryAgingDetailReportInitModel _initModel;
        private bool _selectAll;

        /// <summary>
        /// The date range and item search child view models receive this report as their parent
        /// here, and their flags are set before any initialization runs; date range validation is
        /// turned off.
        /// </summary>
        public InventoryAgingDetailReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, ColumnSelectorViewModel columnSelector,
            WarehouseService warehouseService, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, 
            DialogHelper dialogHelper, SearchItemViewModel searchItemViewModel, 
            ICheckAdminVerificationManager checkAdminVerificationManager, CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.DisabledValidation = true;
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            _companySettingsProvider = companySettingsProvider;
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
        public SearchItemViewModel SearchItemViewModel { get; set; }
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
        public InventoryAging? SelectedAging
        {
            get => _selectedAging;
            set { _selectedAging = value; RaisePropertyChanged(() => SelectedAging); }
        }
        public bool OnlyItemsWithNotZeroQty
        {
            get => _onlyItemsWithNotZeroQty;
            set { _onlyItemsWithNotZeroQty = value; RaisePropertyChanged(() => OnlyItemsWithNotZeroQty); }
        }
        public decimal TotalAmount
        {
            get => _totalAmount;
            set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); }
        }
        public decimal TotalQty
        {
            get => _totalQty;
            set { _totalQty = value; RaisePropertyChanged(() => TotalQty); }
        }
        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a new Guid on every call, so no two returned ids are ever equal.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// The init model is optional; when the key is absent, _initModel keeps its current value.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            if (ViewParams.HasValue<InventoryAgingDetailReportInitModel>("InputModel"))
            {
                _initModel = ViewParams
                    .Get<InventoryAgingDetailReportInitModel>("InputModel");
            }
        }

        /// <summary>
        /// Order matters: the date range child is initialized before any pre-filled range is
        /// assigned to it, the filters and warehouse list are set next, and the base initialization
        /// runs last. Without an init model, only the zero-quantity switch is set (to true); the
        /// item, warehouses and aging stay unset.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await ListFilterDateRange.Initialize();
            if (_initModel != null)
            {
                // The range is replaced only when at least one bound is given; for example,
                // DateFrom set and DateTo null builds a range with an open end. With neither
                // bound, the range left by Initialize stays.
                if (_initModel.DateFrom.HasValue || _initModel.DateTo.HasValue)
                {
                    ListFilterDateRange.DateRange = new OMS.Shared.Common.DateRange.DateRange(_initModel.DateFrom,
                        _initModel.DateTo);
                }

                if (_initModel.ItemModel != null)
                {
                    SearchItemViewModel.SelectedItem = _initModel.ItemModel;
                }

                // A null or empty warehouse list in the init model leaves SelectedWarehouses as it
                // was.
                if (_initModel?.Warehouses?.Count > 0)
                {
                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(_initModel.Warehouses);
                }

                // Both values are copied as given, so a null Aging leaves SelectedAging null,
                // which later maps to InventoryAging.None.
                OnlyItemsWithNotZeroQty = _initModel.OnlyItemsWithNotZeroQty;
                SelectedAging = _initModel.Aging;
            }
            else
            {
                OnlyItemsWithNotZeroQty = true;
            }

            var companySettings = await _companySettingsProvider.Get();
            // When ShowSalesTypeStoreInAllocationStoreDropdown is false, warehouses are requested
            // with LocationsOnly; when it is true, null is passed as the allocation type.
            Warehouses =
                new ObservableRangeCollection<WarehouseDto>(
                    await _warehouseService.GetAllByAllocationType(!companySettings
                        .ShowSalesTypeStoreInAllocationStoreDropdown ? WarehouseAllocationType.LocationsOnly : null));
            
            return await base.InitializeInternal();
        }

        protected override IEnumerable<InventoryAgingDetailReportItemViewModel> MapSearchResultToItems(
            IEnumerable<InventoryAgingDetailReportItemDto> items)
        {
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<InventoryAgingDetailReportItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
        }
        
        /// <summary>
        /// Converts the screen state into the filter after the base step. Warehouses without an Id
        /// are skipped: selected warehouses with Ids 3, null and 7 give [3, 7]. A null selection
        /// gives null WarehouseIds, a null aging becomes InventoryAging.None, and a missing item
        /// gives a null ItemId.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.Aging = SelectedAging ?? InventoryAging.None;
            Filter.HideZeroQtyItems = OnlyItemsWithNotZeroQty;
        }

        /// <summary>
        /// Resets the warehouse selection to an empty collection rather than null, so WarehouseIds
        /// later becomes an empty list. The zero-quantity switch goes back to its default of true,
        /// the child filters are cleared, select-all is reset, and the data is then reloaded.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SelectedAging = null;
            OnlyItemsWithNotZeroQty = true;
            ListFilterDateRange?.Clear();
            SearchItemViewModel?.Clear();
            _selectAll = false;
            RaisePropertyChanged(() =>SelectAll);
            await RefreshData();
        }

        /// <summary>
        /// Totals are loaded with the same filter as the rows; a null response keeps the previous
        /// TotalQty and TotalAmount.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadInventoryAgingDetailTotals(Filter);
            if (totals == null)
            {
                return;
            }

            TotalQty = totals.TotalQty;
            TotalAmount = totals.TotalAmount;
        }

        /// <summary>
        /// Captions are added in grid order and registered under a fixed key; the selector's
        /// initialization result is returned.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var cols = new List<ColumnSelectorItemViewModel> { };

            void AddColumn(string name)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name);
                cols.Add(column);
            }

            AddColumn("Item Name");
            AddColumn("Item Description");
            AddColumn("Accurate Date");
            AddColumn("Accurate Amount");
            AddColumn("Qty");
            AddColumn("Number of Days");
            AddColumn("Aging");

            return await ColumnSelector.Init(cols, "InventoryAgingDetailReportColumns");
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        private bool CanSearch()
        {
            return (ListFilterDateRange?.CanSearch()).GetValueOrDefault() || true;
        }

        /// <summary>
        /// Example: if 2 of 5 loaded rows are selected and have Ids, the export filter holds only
        /// those 2 ids and drops the date, item, warehouse and aging criteria. If every row is
        /// selected, or no selected row has an Id, the whole current filter is exported. A
        /// cancelled dialog does nothing.
        /// </summary>
        private async Task ExportExcel()
        {
            SaveFileDialog dlg = new SaveFileDialog( );
            dlg.FileName = "InventoryAgingDetailReport";
            dlg.DefaultExt = ".xlsx";
            dlg.Filter = "Excel|*.xlsx";

            if (dlg.ShowDialog() == true)
            {
                // Cloning keeps the on-screen filter's paging intact while Take is raised to
                // int.MaxValue to cover every matching record.
                var filter = Filter.DeepClone();
                filter.Take = int.MaxValue;
                if (!Items.All(x => x.Selected))
                {
                    if (Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).Any())
                        filter = new InventoryAgingDetailReportFilter()
                        {
                            Ids = Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).ToList()
                        };
                }
                // The report stream is written into a newly created file, replacing any existing
                // one, and both streams are disposed before the saved file is opened.
                await using (Stream stream = await _reportService.BuildInventoryAgingDetailExcelReport(filter))
                await using (FileStream fileStream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    await stream.CopyToAsync(fileStream);
                }
                _dialogHelper.OpenFile(dlg.FileName);
            }
        }
    }
}
