using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Vendor;
using OMS.Reports.Client;
using OMS.Reports.Client.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.PointOfSale;
using System;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.TransferOrder;
using OMS.Navigation;
using Microsoft.Win32;
using Microsoft.VisualStudio.Threading;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class ItemSoldQtyListViewModel : ListViewModel<ItemSoldQtyDto, ItemSoldQtyFilter, ItemSoldQtyItemViewModel>
    {
        #region Services

        private readonly ItemService _itemService;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SecurityManager _securityManager;
        private readonly NavigationExplorer _navigationExplorer;

        #endregion

        #region Fields

        private ObservableRangeCollection<SellingItemModel> _sellingItems;
        private SellingItemModel _selectedItem;
        private DateRange _dateRange;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private List<WarehouseDto> _selectedWarehouses;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private WeakReferenceEx<PointOfSaleGeneralViewModel> _parentViewModel;
        private ObservableCollection<ItemSoldQtyItemViewModel> _selectedItems;
        private bool _selectAll;
        private bool _showSelectedItemsPanel;
        private string _advancedFilterCount;
        private string _checkItemsCount;

        #endregion

        #region ICommands

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get { return GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get { return GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        {
            get { return GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName); }
        }

        public SimpleAsyncDelegateCommand SaveExportReportCommand
        {
            get { return GetAsyncCommand(() => SaveExportReportCommand, SaveExportReport); }
        }

        public DelegateCommand CreatePoRequestsCommand
        {
            get { return GetCommand(() => CreatePoRequestsCommand, CreatePoRequests); }
        }

        public DelegateCommand CreateToRequestsCommand
        {
            get { return GetCommand(() => CreateToRequestsCommand, CreateToRequests); }
        }

        public DelegateCommand ChangeShowSelectedItemsPanelCommand
        {
            get { return GetCommand(() => ChangeShowSelectedItemsPanelCommand, ChangeShowSelectedItemsPanel); }
        }

        public SimpleAsyncDelegateCommand CreatePurchaseOrdersCommand
        {
            get { return GetAsyncCommand(() => CreatePurchaseOrdersCommand, CreatePurchaseOrders); }
        }

        public SimpleAsyncDelegateCommand CreateTransferOrdersCommand
        {
            get { return GetAsyncCommand(() => CreateTransferOrdersCommand, CreateTransferOrders); }
        }

        public DelegateCommand ShowQuickViewCommand
        {
            get { return GetCommand(() => ShowQuickViewCommand, ShowQuickView); }
    	}

        public DelegateCommand ShowAdvancedFilterCommand
        {
            get { return GetCommand(() => ShowAdvancedFilterCommand, ShowAdvancedFilter); }
        }

        #endregion

        #region Properties

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }

        public ObservableRangeCollection<SellingItemModel> SellingItems
        {
            get => _sellingItems;
            set { _sellingItems = value; RaisePropertyChanged(() => SellingItems); }
        }

        public bool SelectAll
        {
            get => _selectAll;
        }

        public PointOfSaleGeneralViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<PointOfSaleGeneralViewModel>(value);
        }

        public SellingItemModel SelectedItem
        {
            get => _selectedItem;
            set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); }
        }

        public ObservableCollection<ItemSoldQtyItemViewModel> SelectedItems
        {
            get => _selectedItems;
            set { _selectedItems = value; RaisePropertyChanged(() => SelectedItems); }
        }

        public List<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
        }

        public DateRange DateRange
        {
            get => _dateRange;
            set { _dateRange = value; RaisePropertyChanged(() => DateRange); }
        }

        public ItemSoldQtyListAdvancedFilterPanelViewModel ItemSoldQtyListAdvancedFilterPanel { get; set; }

        public string AdvancedFilterCount
        {
            get => _advancedFilterCount;
            set { _advancedFilterCount = value; RaisePropertyChanged(() => AdvancedFilterCount); }
        }

        public string CheckItemsCount
        {
            get => _checkItemsCount;
            set { _checkItemsCount = value; RaisePropertyChanged(() => CheckItemsCount); }
        }

        public bool DisableIfRestricted { get; set; }
        public bool IsPoEnabledIfRestricted { get; set; }
        public bool IsToEnabledIfRestricted { get; set; }

        #endregion

        #region Constructors

        public ItemSoldQtyListViewModel(
            ViewParams viewParams,
            ItemService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            WarehouseService warehouseService,
            ReportDataSourceService reportService,
            DialogHelper dialogHelper,
            VendorService vendorService,
            ColumnSelectorViewModel columnSelector,
            PurchaseOrderService purchaseOrderService,
            ITransactionNavigationHelper transactionNavigationHelper,
            PurchaseOrderRequestService purchaseOrderRequestService,
            SecurityManager securityManager,
            ItemSoldQtyListAdvancedFilterPanelViewModel itemSoldQtyListAdvancedFilterPanelViewModel,
            NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger)
        {
            _itemService = itemService;
            _warehouseService = warehouseService;
            _reportService = reportService;
            _dialogHelper = dialogHelper;
            _vendorService = vendorService;
            _purchaseOrderService = purchaseOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _purchaseOrderRequestService = purchaseOrderRequestService;
            _securityManager = securityManager;
            _navigationExplorer = navigationExplorer;
            ItemSoldQtyListAdvancedFilterPanel = itemSoldQtyListAdvancedFilterPanelViewModel;
            ItemSoldQtyListAdvancedFilterPanel.Initialize();
            ColumnSelector = columnSelector;
        }

        #endregion

        #region Methods

        public void SetWarehouse(WarehouseDto warehouse)
        {
            _selectedWarehouse = warehouse;
            RaisePropertyChanged(() => SelectedWarehouse);
        }

        public void CheckSelection()
        {
            _selectAll = Items.Any() && Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        public bool ShowSelectedItemsPanel
        {
            get => _showSelectedItemsPanel;
            set { _showSelectedItemsPanel = value; RaisePropertyChanged(() => ShowSelectedItemsPanel); }
        }

        public bool IsPOSFlow { get; set; } = false;

        public async Task CreatePurchaseOrders()
        {
            Wait(true);
            try
            {
                var selectedItems = SelectedItems.Where(x => x.Selected && x.Model.Id != null).ToList();
                if (selectedItems.Count == 0)
                {
#if DEBUG
                    _dialogHelper.AddMessageOk($"Need at least one item selected");
#endif
                    return;
                }

                var reqestDtos = new List<CreatePurchaseOrderRequestDto>();
                foreach (var item in selectedItems)
                {
                    var itemRequest = new CreatePurchaseOrderRequestDto
                    {
                        ItemId = item.Model.Id,
                        Qty = item.OrderQty,
                        WarehouseId = SelectedWarehouse?.Id,
                        UnitOfMeasureId = item.Model.UnitOfMeasure?.Id
                    };
                    reqestDtos.Add(itemRequest);
                }

                var purchaseOrderRequestIds = await _purchaseOrderRequestService.CreateNew(reqestDtos);
                var purchaseOrders = await _purchaseOrderService.CreatePoDraftFromRequests(purchaseOrderRequestIds.ToArray(), true, true, false, true, false);

                foreach (var po in purchaseOrders)
                {
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, po.Id);
                }
            }
            finally
            {
                Wait(false);
            }
            await RefreshData();
        }

        public async Task CreateTransferOrders()
        {
            Wait(true);
            try
            {
                var selectedItems = SelectedItems.Where(x => x.Selected && x.Model.Id != null).ToList();
                if (selectedItems.Count == 0)
                {
#if DEBUG
                    _dialogHelper.AddMessageOk($"Need at least one item selected");
#endif
                    return;
                }

                var items = new List<InitTransferOrderDto>();
                foreach (var item in selectedItems)
                {
                    var toItem = new InitTransferOrderDto
                    {
                        ItemId = item.Model.Id,
                        Qty = item.OrderQty
                    };
                    items.Add(toItem);
                }

                ViewParams["Id"] = null;
                ViewParams["InputParameter"] = items;
                _navigationExplorer.ShowTransferOrderEdit();

            }
            finally
            {
                Wait(false);
            }

            await RefreshData();
        }

        public void RecalculateCheckItemsCount()
        {
            CheckItemsCount = $"Check items ({SelectedItems.Count(x => x.Selected)})";
        }

        #endregion
        #region Private Methods

        public void ChangeShowSelectedItemsPanel()
        {
            ShowSelectedItemsPanel = !ShowSelectedItemsPanel;
        }

        protected override async Task<bool> InitializeInternal()
        {
            IsPoEnabledIfRestricted = !_securityManager.CurrentUser.DisableIfRestricted || _securityManager.CurrentUser.Roles.Contains(UserRoles.RoleManageData);
            IsToEnabledIfRestricted = !_securityManager.CurrentUser.DisableIfRestricted || _securityManager.CurrentUser.Roles.Contains(UserRoles.RoleModifyData);
            DisableIfRestricted = _securityManager.CurrentUser.DisableIfRestricted;
            RaisePropertyChanged(() => IsPoEnabledIfRestricted);
            RaisePropertyChanged(() => IsToEnabledIfRestricted);
            RaisePropertyChanged(() => DisableIfRestricted);

            _dateRange = new DateRange(null, null)
            {
                StartDate = IsPOSFlow == false ? DateTime.Now.AddDays(-30) : DateTime.Now.AddDays(-120),
                EndDate = DateTime.Now
            };

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            if (SelectedWarehouse?.Id != null)
            {
                SelectedWarehouses = Warehouses.Where(x => x.Id == SelectedWarehouse?.Id).ToList();
            }

            var filledFilterCount = new ItemSoldQtyFilter().CountPropertiesWithValues();
            AdvancedFilterCount = filledFilterCount == 0 ? "Advanced Filter" : $"Advanced Filter ({filledFilterCount})";

            ItemSoldQtyListAdvancedFilterPanel = DependencyLocatorBase.DependencyContainer.Resolve<ItemSoldQtyListAdvancedFilterPanelViewModel>();
            ItemSoldQtyListAdvancedFilterPanel.ParentViewModel = this;
            await ItemSoldQtyListAdvancedFilterPanel.Initialize();
            RaisePropertyChanged(() => DateRange);

            ColumnSelector?.Refresh();

            SelectedItems = new ObservableCollection<ItemSoldQtyItemViewModel>();
            CheckItemsCount = $"Check items (0)";
            await base.InitializeInternal();
            return true;
        }

        protected override void ApplySearchParams()
        {
            Filter.ItemId = SelectedItem?.Id;
            Filter.DateFrom = DateRange?.StartDate;
            Filter.DateTo = DateRange?.EndDate;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.WarehouseId = null;
            Filter.CountSoldQtyFromToday = IsPOSFlow;
            
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
            
            ColumnSelector?.Refresh();
        }

        protected override IEnumerable<ItemSoldQtyItemViewModel> MapSearchResultToItems(IEnumerable<ItemSoldQtyDto> items)
        {
            var list = new List<ItemSoldQtyItemViewModel>();

            foreach (var item in items)
            {
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemSoldQtyItemViewModel>();
                itemViewModel.Model = item;
                itemViewModel.ParentViewModel = this;
                itemViewModel.Initialize().Forget();

                list.Add(itemViewModel);
            }

            return list;
        }

        public override async Task Search(bool forceLoader)
        {
            await base.Search(forceLoader);
            foreach (var item in Items)
            {
                item.SetSelectionFromSelectedItems();
            }
            CheckSelection();

        }

        protected override async Task ClearFilter()
        {
            DateRange = new DateRange(null, null);
            SelectedItem = null;
            SelectedVendor = null;
            SelectedWarehouses = null;

            Filter.ManufacturingNumber = null;
            Filter.Description = null;
            Filter.SelectedBrand = null;
            Filter.BrandId = null;
            Filter.SelectedCategory = null;
            Filter.CategoryId = null;
            Filter.SelectedDepartment = null;
            Filter.DepartmentId = null;
            Filter.SelectedItemClass = null;
            Filter.ItemClassId = null;
            Filter.WithNoItemClass = false;
            Filter.WithNoBrand = false;
            Filter.WithNoCategory = false;
            Filter.WithNoDepartment = false;
            Filter.WithNoVendor = false;

            Filter.ViewAllItems = false;
            Filter.ViewSoldOnlyItems = true;
            Filter.ViewUnsoldOnlyItems = false;
            Filter.CountSoldQtyFromToday = IsPOSFlow;
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.RoleNoWarehouse))
            {
                SelectedWarehouses = null;
            }
            else
            {
                if (SelectedWarehouse?.Id != null)
                {
                    SelectedWarehouses = Warehouses.Where(x => x.Id == SelectedWarehouse?.Id).ToList();
                }
            }
            var filledFilterCount = Filter.CountPropertiesWithValues();
            AdvancedFilterCount = filledFilterCount == 0 ? "Advanced Filter" : $"Advanced Filter ({filledFilterCount})";

            ItemSoldQtyListAdvancedFilterPanel.Model = Filter;
            RaisePropertyChanged(null);
            ColumnSelector?.Refresh();
            await Search();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var columnPicker = new List<ColumnSelectorItemViewModel>();

            void AddColumn(string header, Func<bool> showCondition = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(header, true, showCondition);
                columnPicker.Add(column);
            }

            AddColumn("Sku");
            AddColumn("Name");
            AddColumn("Manufacture Part Number");
            AddColumn("Description");
            AddColumn("Sold Last 30 d", ShowSoldIntervalColumn);
            AddColumn("Sold Last 31-60 d", ShowSoldIntervalColumn);
            AddColumn("Sold Last 61- 90 d", ShowSoldIntervalColumn);
            AddColumn("Sold Last 91- 120 d", () => ShowSoldIntervalColumn() && IsPOSFlow);
            AddColumn("Sold over 90 d", () => ShowSoldIntervalColumn() && !IsPOSFlow);
            AddColumn("Sold Qty");
            AddColumn("Rate");
            AddColumn("Available Stock");
            AddColumn("Incoming PO");
            AddColumn("List Cost");
            AddColumn("Last Cost");
            AddColumn("Vendor");

            return await ColumnSelector.Init(columnPicker, "ItemSoldQtyList");
        }

        protected override void DestroyInternal()
        {
            if (ItemSoldQtyListAdvancedFilterPanel != null)
            {
                ItemSoldQtyListAdvancedFilterPanel.Destroy();
                ItemSoldQtyListAdvancedFilterPanel = null;
            }

            base.DestroyInternal();
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var warehouseIds = SelectedWarehouses?.Where(x => x.Id != null)
                .Select(x => x.Id.Value).ToList();

            var response = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.UnitOfMeasure,
                IncludeAssemblyItems = true,
                WarehouseIds = warehouseIds,
                LoadAdditionalInfo = true
            });

            if (SelectedItem?.Id is not null && response.Count(x => x.Id == SelectedItem.Id) > 0)
            {
                _selectedItem = response.FirstOrDefault(x => x.Id == SelectedItem?.Id);
                RaisePropertyChanged(() => SelectedItem);
            }

            if (filter.Skip == 0)
                SellingItems = new ObservableRangeCollection<SellingItemModel>(response);
            else
                SellingItems.AddRange(response);

            return response.Any();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var response = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
                Warehouses = new ObservableRangeCollection<WarehouseDto>(response);
            else
                Warehouses.AddRange(response);

            return response.Any();
        }

        private void CreatePoRequests()
        {
            var selectedItems = SelectedItems.Where(x => x.Selected).ToList();
            if (selectedItems.Count == 0)
            {
                return;
            }

            ParentViewModel.OpenPoRequestPanel(selectedItems, SelectedWarehouse);
        }

        private void CreateToRequests()
        {
            var selectedItems = SelectedItems.Where(x => x.Selected).ToList();
            if (selectedItems.Count == 0)
            {
                return;
            }
            ParentViewModel.OpenToRequestPanel(selectedItems, SelectedWarehouse);
        }

        private async Task SaveExportReport()
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = "eCat " + DateTime.Now.ToString("dd-MM-yyyy") + ".xlsx",
                Filter = "All Files|*.*",
                Title = "Select location to save file"
            };

            if (saveFileDialog.ShowDialog() == false || saveFileDialog.FileName == "")
            {
                return;
            }

            Wait(true);
            try
            {
              
                var exportResult = await _reportService.BuildItemSoldQtyExcelReport(new ItemSoldQtyFilter().AssignWithFilter(Filter), ColumnSelector.Columns.Where(x => x.Show).Select(x => x.ColumnKey).ToList(), true);

                using var viewStream = await exportResult.GetResponseStream2CopyAsync();
                using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                viewStream!.Seek(0, SeekOrigin.Begin);
                await viewStream.CopyToAsync(fileStream);

                viewStream.Position = 0;
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var response = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
                Vendors = new ObservableRangeCollection<VendorListDto>(response);
            else
                Vendors.AddRange(response);

            return response.Any();
        }

        /// <summary>
        /// Shows the focused item in the item quick view of the point of sale.
        /// </summary>
        private void ShowQuickView()
        {
            if (ParentViewModel != null && SelectedModel?.Model?.Id != null)
            {
                ParentViewModel.ItemQuickViewDetailedPanel.Show(SelectedModel.Model.Id);
            }
        }

        /// <summary>
        /// The sold-by-period columns are hidden while only unsold items are listed, since every
        /// period would be empty for them.
        /// </summary>
        private bool ShowSoldIntervalColumn() => Filter?.ViewUnsoldOnlyItems != true;

        private void ShowAdvancedFilter()
        {
            ItemSoldQtyListAdvancedFilterPanel.Show(Filter);
        }

        #endregion
    }
}
