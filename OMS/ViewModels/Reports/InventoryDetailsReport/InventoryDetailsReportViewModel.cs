/*
 * Drives the inventory details report screen. Initialization awaits the transfer quick view panel,
 * then the channel info panel, then the company settings and warehouse list, and finally the base
 * list initialization. Before each search, ApplySearchParams copies the screen's search fields
 * into Filter, and each result row is wrapped in an item view model that points back to this
 * report. ExportExcel sends the values already held in Filter to the report service and saves the
 * returned stream to a file the user chooses. SelectAll is kept as a derived flag:
 * SelectionChanged recomputes it from Items, and ClearFilter resets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.TransferOrder.DetailedPanels;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Domain.Models.Item;

namespace OMS.ViewModels.Reports.InventoryDetailsReport
{
    public partial class InventoryDetailsReportViewModel :
        ListViewModel<InventoryDetailsReportListItemDto, InventoryDetailsReportFilter,
            InventoryDetailsReportItemViewModel>
    {
        /// <summary>
        /// The same service instance is also handed to the base class. It is kept here under its
        /// concrete type so that the Excel export can be built.
        /// </summary>
        private readonly ReportDataSourceService _reportService;

        private readonly WarehouseService _warehouseService;

        private readonly DialogHelper _dialogHelper;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Configures the shared item search before use. It points the search back to this report,
        /// turns on IsNotNeedRefresh and allows inactive items to be found. The injected column
        /// selector replaces the base one.
        /// </summary>
        public InventoryDetailsReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ITransactionNavigationHelper transactionNavigationHelper,
            TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel,
            SearchItemViewModel searchItemViewModel,
            ColumnSelectorViewModel columnSelector,
            ItemChannelInfoDetailedPanelViewModel itemChannelInfoDetailedPanelViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            CompanySettingsProvider companySettingsProvider) :
            base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
            TransferOrderQuickViewPanel = transferOrderQuickViewPanelViewModel;
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            ItemChannelInfoDetailedPanel = itemChannelInfoDetailedPanelViewModel;
            base.ColumnSelector = columnSelector;
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        /// <summary>
        /// The row to show is passed in as the command parameter rather than read from
        /// SelectedModel.
        /// </summary>
        public DelegateCommand OpenChannelInfoCommand =>
            GetCommand(() => OpenChannelInfoCommand, (InventoryDetailsReportItemViewModel model) => OpenChannelInfo(model));

        public TransferOrderQuickViewPanelViewModel TransferOrderQuickViewPanel { get; set; }

        public SearchItemViewModel SearchItemViewModel { get; set; }

        public ItemChannelInfoDetailedPanelViewModel ItemChannelInfoDetailedPanel { get; private set; }

        #region Search Fields

        private ItemStockInfoType? _selectedStatus;

        private string _transferNumber;

        private ObservableRangeCollection<WarehouseDto> _warehouses;

        private ObservableRangeCollection<WarehouseDto> _selectedOriginWarehouses;

        private ObservableRangeCollection<WarehouseDto> _selectedDestinationWarehouses;

        /// <summary>
        /// Changed only by SelectionChanged and ClearFilter, and both raise the SelectAll
        /// notification themselves because the property has no setter.
        /// </summary>
        private bool _selectAll;

        private TransferOrderStatus? _transferStatus;

        private bool _displayAllocatedOnSo;

        public ItemStockInfoType? SelectedStatus { get => _selectedStatus; set => SetProperty(() => SelectedStatus, ref _selectedStatus, value); }

        public string TransferNumber { get => _transferNumber; set => SetProperty(() => TransferNumber, ref _transferNumber, value); }

        public TransferOrderStatus? TransferStatus { get => _transferStatus; set => SetProperty(() => TransferStatus, ref _transferStatus, value); }

        public bool DisplayAllocatedOnSo { get => _displayAllocatedOnSo; set => SetProperty(() => DisplayAllocatedOnSo, ref _displayAllocatedOnSo, value); }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

        public ObservableRangeCollection<WarehouseDto> SelectedOriginWarehouses { get => _selectedOriginWarehouses; set => SetProperty(() => SelectedOriginWarehouses, ref _selectedOriginWarehouses, value); }

        public ObservableRangeCollection<WarehouseDto> SelectedDestinationWarehouses { get => _selectedDestinationWarehouses; set => SetProperty(() => SelectedDestinationWarehouses, ref _selectedDestinationWarehouses, value); }

        public bool SelectAll => _selectAll;

        #endregion


        /// <summary>
        /// All returns true for an empty sequence, so SelectAll becomes true when Items holds no
        /// rows. With three rows of which two are selected, it is false. RaiseCanExecuteChanged
        /// lets commands re-evaluate against the new selection.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false, true);
            RaiseCanExecuteChanged();
        }

        protected override IEnumerable<InventoryDetailsReportItemViewModel> MapSearchResultToItems(
            IEnumerable<InventoryDetailsReportListItemDto> items)
        {
            // Select is deferred, so the item view models are resolved from the container only
            // when the result is enumerated. Enumerating it a second time resolves a new set of
            // view models.
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<InventoryDetailsReportItemViewModel>();
                // The parent link is set before Model is assigned, so the row already has its
                // parent when its model arrives.
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The panels are initialized before the warehouse list is loaded. The base
            // initialization runs last, and its result becomes the result of this method.
            await TransferOrderQuickViewPanel.Initialize();

            await ItemChannelInfoDetailedPanel.Initialize();

            var companySettings = await _companySettingsProvider.Get();

            // When the company setting ShowSalesTypeStoreInAllocationStoreDropdown is on, null is
            // passed instead of WarehouseAllocationType.Company as the allocation type.
            Warehouses = new ObservableRangeCollection<WarehouseDto>(
                await _warehouseService.GetAllByAllocationType(
                    companySettings.ShowSalesTypeStoreInAllocationStoreDropdown
                        ? null
                        : WarehouseAllocationType.Company));

            return await base.InitializeInternal();
        }

        protected override void ApplySearchParams()
        {
            // Runs the base mapping first, so the assignments below take priority for these filter
            // fields.
            base.ApplySearchParams();
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.Status = SelectedStatus;
            Filter.TransferNumber = TransferNumber;
            Filter.TransferStatus = TransferStatus;
            Filter.DisplayAllocatedOnSo = DisplayAllocatedOnSo;
            // Warehouses without an Id are dropped. For example, a selection with Ids 3, none and
            // 7 gives the list [3, 7]. A null selection gives a null list rather than an empty
            // one.
            Filter.OriginWarehouseIds = SelectedOriginWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DestinationWarehouseIds = SelectedDestinationWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        /// <summary>
        /// Resets every search field and then reloads the data. The warehouse selections become new
        /// empty collections rather than null, so the next ApplySearchParams sends empty id lists
        /// where it sent null before any selection was made.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedStatus = null;
            TransferNumber = null;
            SelectedOriginWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SelectedDestinationWarehouses = new ObservableRangeCollection<WarehouseDto>();
            TransferStatus = null;
            DisplayAllocatedOnSo = false;
            SearchItemViewModel.Clear();
            // Set on the field directly because SelectAll has no setter, and the notification is
            // raised by hand.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll, false, true);

            await RefreshData();
        }

        /// <summary>
        /// Builds ten column entries, each resolved fresh from the container and mapped by its
        /// header text. The list is handed to the column selector under the settings key
        /// InventoryDetailsReportColumns.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Item Name");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Qty");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Listing Qty");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Status");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Store");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Origin Store");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Destination Store");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Transfer Id");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Transfer Status");
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Channel");
            columns.Add(column);

            return await ColumnSelector.Init(columns, "InventoryDetailsReportColumns", true);
        }

        /// <summary>
        /// Tears down the base first, then the column selector and both detail panels. The panel
        /// properties are nulled after Destroy so that this report no longer holds them.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ColumnSelector?.Destroy();

            if (TransferOrderQuickViewPanel != null)
            {
                TransferOrderQuickViewPanel.Destroy();
                TransferOrderQuickViewPanel = null;
            }

            if (ItemChannelInfoDetailedPanel != null)
            {
                ItemChannelInfoDetailedPanel?.Destroy();
                ItemChannelInfoDetailedPanel = null;
            }
        }

        /// <summary>
        /// Nothing happens unless the user confirms the save dialog. The export filter is copied
        /// from Filter, so it reflects the search parameters last applied, not edits to the search
        /// fields made since then.
        /// </summary>
        private async Task ExportExcel()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = Resources.Strings.Reports_InventoryDetailsReport__ + ".xlsx";
            saveFileDialog.Filter =
                "Excel files (.xlsx)|*.xlsx";
            if (saveFileDialog.ShowDialog() == true)
            {
                // Both streams are disposed by await using when the if block ends, after the copy
                // has finished.
                await using var stream = await _reportService.BuildInventoryDetailsExcelReport(
                    new()
                    {
                        ItemId = Filter.ItemId,
                        SearchString = Filter.SearchString,
                        Status = Filter.Status,
                        TransferNumber = Filter.TransferNumber,
                        OriginWarehouseIds = Filter.OriginWarehouseIds,
                        DestinationWarehouseIds = Filter.DestinationWarehouseIds,
                        TransferStatus = Filter.TransferStatus,
                        DisplayAllocatedOnSo = Filter.DisplayAllocatedOnSo,
                        WarehouseIds = Filter.WarehouseIds,
                    });

                // FileMode.Create replaces an existing file at the chosen path.
                await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                await stream.CopyToAsync(fileStream);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Opens the selected row's transfer order as a transaction. A row whose model is missing
        /// or whose TransferOrderId is 0 opens nothing.
        /// </summary>
        protected void OpenSelectedItem()
        {
            if (SelectedModel.Model == null || SelectedModel.Model.TransferOrderId == 0)
            {
                return;
            }
            
            _transactionNavigationHelper.OpenTransaction(
                BusinessObjectType.TransferOrder,
                SelectedModel.Model.TransferOrderId);
        }

        /// <summary>
        /// Opens the transfer order quick view of the selected row; rows with no transfer (no id or
        /// an id of 0) open nothing.
        /// </summary>
        private void ShowQuickView()
        {
            if (SelectedModel?.Model?.TransferOrderId == null || SelectedModel.Model.TransferOrderId == 0)
            {
                return;
            }

            TransferOrderQuickViewPanel.Show(SelectedModel.Model.TransferOrderId);
        }
        
        /// <summary>
        /// Shows the channel info panel for the given row, using its model's Id and WarehouseId.
        /// </summary>
        private void OpenChannelInfo(InventoryDetailsReportItemViewModel model)
        {
            ItemChannelInfoDetailedPanel.Show(new ItemChannelInfoDetailedPanelModel
                {
                    Id = model.Model.Id,
                    WarehouseId = model.Model.WarehouseId
                }
            );
        }
    }
}
