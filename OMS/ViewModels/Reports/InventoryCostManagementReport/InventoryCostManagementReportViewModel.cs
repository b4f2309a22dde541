/*
 * Drives a report of inventory cost records. The user can filter it by date range, item, source
 * numbers and warehouses, export the current filter to an Excel file, and set costs on rows and
 * send them to the inventory service. Initialization loads the date range, company settings and
 * warehouse list, then applies any init model passed in the view params before the base
 * initialization runs. ApplySearchParams copies the UI filter state into Filter, which the Excel
 * export also reads. Row view models are resolved from the container and hold a reference back to
 * this view model.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports.Inventory;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Reports.InventoryCostManagementReport.Enums;
using OMS.ViewModels.Reports.InventoryCostManagementReport.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;


namespace OMS.ViewModels.Reports.InventoryCostManagementReport
{
    public class InventoryCostManagementReportViewModel : ListViewModel<InventoryCostManagementItemDto, InventoryCostManagementReportFilter, InventoryCostManagementReportItemViewModel>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly MessageDialog _messageDialog;
        private readonly InventoryService _inventoryService;
        private readonly WarehouseService _warehouseService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private string _addedBySource;
        private string _usedBySource;
        /// <summary>
        /// Subset of Warehouses chosen in the filter. It is null until first assigned and an empty
        /// collection after ClearFilter, which ApplySearchParams turns into a null or an empty
        /// WarehouseIds list respectively.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private bool _selectAll;
        /// <summary>
        /// Stays null unless the view params carry an "InputModel" entry; InitializeInternal uses
        /// it to prefill the filters.
        /// </summary>
        private InventoryCostManagementReportInitModel _initModel;

        /// <summary>
        /// Because this is false, InitializeInternal sets NoItems before handing over to the base
        /// initialization.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        public InventoryCostManagementReportViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ReportDataSourceService reportService,
            SearchItemViewModel searchItemViewModel,
            ListFilterDateRangeRequiredViewModel listFilterDateRange,
            InventoryService inventoryService,
            MessageDialog messageDialog,
            WarehouseService warehouseService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            CompanySettingsProvider companySettingsProvider) : base(viewParams, reportService, navigationManager, messenger)
        {
            _dialogHelper = dialogHelper;
            _reportService = reportService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
            ColumnSelector = columnSelector;

            SearchItemViewModel = searchItemViewModel;
            // The item search is tied to this view model, includes inactive items and has
            // IsNotNeedRefresh set.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            ListFilterDateRange = listFilterDateRange;
            _inventoryService = inventoryService;
            _messageDialog = messageDialog;
            _warehouseService = warehouseService;

            ListFilterDateRange.ParentViewModel = this;
            // Validation of the required date range is turned off for this report.
            ListFilterDateRange.DisabledValidation = true;
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public SimpleAsyncDelegateCommand ApplyCostCommand =>
            GetAsyncCommand(() => ApplyCostCommand, ApplyCost);

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
        public SearchItemViewModel SearchItemViewModel { get; set; }

        public bool SelectAll => _selectAll;

        public string AddedBySource
        {
            get => _addedBySource;
            set
            {
                _addedBySource = value;
                RaisePropertyChanged(() => AddedBySource);
            }
        }

        public string UsedBySource
        {
            get => _usedBySource;
            set
            {
                _usedBySource = value;
                RaisePropertyChanged(() => UsedBySource);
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
        /// SelectAll becomes true only when every row is selected; with no rows, All returns true
        /// as well. Commands are then told to re-query whether they can run.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a fresh Guid on each call, so the id never equals one produced earlier for
        /// another instance.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Copies the selected rows into a list first, then passes the same cost, which may be
        /// null, to SetCost on each of them.
        /// </summary>
        public void BulkSetCost(decimal? cost)
        {
            foreach (var selectedItem in Items.Where(x => x.Selected).ToList())
            {
                selectedItem.SetCost(cost);
            }
        }

        /// <summary>
        /// Runs the base handling first, then picks up the optional init model stored under the
        /// "InputModel" key.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<InventoryCostManagementReportInitModel>("InputModel"))
            {
                _initModel = ViewParams.Get<InventoryCostManagementReportInitModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The date range is initialized before any init model dates are written to it below.
            await ListFilterDateRange.Initialize();

            var settingsFes = await _companySettingsProvider.Get();

            // Company settings decide the warehouse filter: when
            // ShowSalesTypeStoreInAllocationStoreDropdown is on, null is passed instead of
            // WarehouseAllocationType.NotDefined.
            var warehouses = await _warehouseService.GetAllByAllocationType(
                settingsFes.ShowSalesTypeStoreInAllocationStoreDropdown
                    ? null
                    : WarehouseAllocationType.NotDefined);

            // Warehouses must be loaded before the init model's warehouse ids are matched against
            // it below.
            Warehouses = new(warehouses);

            if (_initModel != null)
            {
                UsedBySource = _initModel.UsedBySourceNumber;

                // A date range is built when either end is given, so a From date without a To date
                // is still applied.
                if (_initModel.DateFrom.HasValue || _initModel.DateTo.HasValue)
                {
                    ListFilterDateRange.DateRange = new(_initModel.DateFrom, _initModel.DateTo);
                }

                if (_initModel.SelectedItem != null)
                {
                    SearchItemViewModel.SelectedItem = _initModel.SelectedItem;
                }

                // Selected warehouses are picked from the loaded Warehouses by comparing each
                // warehouse's Id with the init model ids.
                if (_initModel.WarehouseIds?.Any() == true)
                {
                    var selectedWarehouses = Warehouses.WhereInBy(_initModel.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                        .ToList();

                    SelectedWarehouses = new(selectedWarehouses);
                }
            }

            if (AutoLoadOnInit == false)
            {
                this.NoItems = true;
            }

            // Base initialization runs last, after all the filters have been prefilled.
            return await base.InitializeInternal();
        }

        protected override IEnumerable<InventoryCostManagementReportItemViewModel> MapSearchResultToItems(IEnumerable<InventoryCostManagementItemDto?> items)
        {
            // The projection is lazy, so a new row view model is resolved from the container for
            // each DTO every time the result is enumerated. The DTO, possibly null, is assigned as
            // is.
            return items.Select(x =>
            {
                var itemReport = DependencyLocatorBase.DependencyContainer.Resolve<InventoryCostManagementReportItemViewModel>();
                itemReport.ParentViewModel = this;
                itemReport.Model = x;
                return itemReport;
            });
        }

        /// <summary>
        /// Copies the current UI state into Filter, and any missing sub view model or selection
        /// yields null. Warehouses without an Id are skipped, so a selection of two warehouses
        /// where one has no Id sends a single id.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.AddedBySource = AddedBySource;
            Filter.UsedBySource = UsedBySource;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        /// <summary>
        /// Resets every filter input and the SelectAll flag, raising its notification because the
        /// field is set directly, then reloads the data.
        /// </summary>
        protected override async Task ClearFilter()
        {
            AddedBySource = null;
            UsedBySource = null;
            SelectedWarehouses = new();
            ListFilterDateRange?.Clear();
            SearchItemViewModel?.Clear();
            _selectAll = false;
            RaisePropertyChanged(()=> SelectAll);

            await RefreshData();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Nine columns are built in display order, each from its own container-resolved
            // instance and all mapped with true. The list is then handed to ColumnSelector.Init
            // under the "InventoryCostManagementReportColumns" key.
            var columnsToDisplay = new List<ColumnSelectorItemViewModel>();

            var columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Date", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Item Name", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Item Description", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Added by Source #", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Used by Source #", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Stock Qty", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Adjust Qty", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Cost", true);
            columnsToDisplay.Add(columnItemViewModel);

            columnItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItemViewModel.Map("Store", true);
            columnsToDisplay.Add(columnItemViewModel);

            return await ColumnSelector.Init(columnsToDisplay, "InventoryCostManagementReportColumns", true);

        }

        protected override void DestroyInternal()
        {
            // The base teardown runs before the column selector is destroyed.
            base.DestroyInternal();

            ColumnSelector?.Destroy();
        }

        private async Task ExportExcel()
        {
            // The user may save in either Excel format. The newer format is the default extension,
            // and overwriting an existing file asks for confirmation.
            var dialog = new SaveFileDialog()
            {
                AddExtension = true,
                Filter = $"{FileExtensions.Excel2007}| *{FileExtensions.Excel2007}|" +
                         $"{FileExtensions.Excel2003}| *{FileExtensions.Excel2003}",
                DefaultExt = FileExtensions.Excel2007,
                OverwritePrompt = true
            };

            if (dialog.ShowDialog() == true)
            {
                // The report is built from the current Filter only after the user has chosen a
                // file name.
                await using var stream = await _reportService.BuildInventoryCostManagementExcelReport(Filter);

                // File.Create replaces any existing file at that path.
                await using var streamWriter = File.Create(dialog.FileName);
                // Rewinds the returned stream so the copy starts from its first byte rather than
                // from wherever its position was left.
                stream.Position = 0;
                await stream.CopyToAsync(streamWriter);
            }
        }

        /// <summary>
        /// Asks the user for a scope and collects the rows to update, requiring every one of them
        /// to have a cost. It then shows the grouped changes for confirmation and sends
        /// InventoryIds and cost pairs to the inventory service.
        /// </summary>
        private async Task ApplyCost()
        {
            // The first and third captions both show how many rows are currently selected.
            var scopeOptions = _dialogHelper.SelectOptionForApplyCost(
                  x => x.Translate().SelectedRecords(Items.Count(x => x.Selected)),
                  x => x.Translate().ApplyCost(),
                  x => x.Translate().AllMatchingInponts(Items.Count(x => x.Selected)),
                  x => x.Translate().CANCEL());

            var scope = await scopeOptions.ShowDialog();

            // A NonMatchingInponts answer ends the command without changes; any other answer
            // starts from all rows.
            if (scope != ApplyCostScope.NonMatchingInponts)
            {
                var setCostItems = Items.ToList();

                // Only the Selected scope narrows the rows to those that are ticked.
                if (scope == ApplyCostScope.Selected)
                {
                    setCostItems = setCostItems.Where(x => x.Selected).ToList();
                }

                // If even one row in scope lacks a cost, the whole command stops silently and
                // nothing is sent.
                if (setCostItems.Any(x => !x.Cost.HasValue))
                {
                    return;
                }

                // Each row becomes one model carrying all of its InventoryIds together with its
                // cost.
                var list = setCostItems
                    .Select(inventory => new InventoryCostManagementApplyCostModel()
                    {
                        InventoryIds = inventory.Model.InventoryIds,
                        Cost = inventory.Cost!.Value
                    })
                    .ToList();

                // Rows that share source number, item name and cost collapse into one confirmation
                // line. For example, three rows from source A for item X at cost 5 and one at cost
                // 6 give two lines.
                var lines =
                            setCostItems
                                .GroupBy(x => (x.AddedBySourceNumber, x.ItemName, x.Cost))
                                .Select(x => new ApplyCostSourceLineModel()
                                {
                                    SourceNumber = x.Key.AddedBySourceNumber,
                                    ItemName = x.Key.ItemName,
                                    NewCost = x.Key.Cost
                                })
                                .ToList();

                var confirmed = await _dialogHelper.ConfirmTransferInpoints(new ApplyCostScopeDialogModel()
                {
                    SourceLines = lines
                });

                // Nothing is sent when the confirmation returns None or when no rows are in scope.
                if (confirmed != ApplyCostScope.None && list.Any())
                {
                    // AllDocuments sends the list through ApplyCostWithOrders; every other
                    // confirmed result uses ApplyCost.
                    if (confirmed == ApplyCostScope.AllDocuments)
                    {
                        await _inventoryService.ApplyCostWithOrders(list);
                    }
                    else
                    {
                        await _inventoryService.ApplyCost(list);
                    }
                }
            }
        }

        private bool CanSearch()
        {
            return (ListFilterDateRange?.CanSearch() ?? false) || true;
        }
    }
}
