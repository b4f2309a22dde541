/*
 * Lists purchase order items that can be linked to a container load and lets the user filter them
 * by item, vendor, purchase order number, source, reference number, warehouse and a view-all flag.
 * ApplySearchParams copies those fields into the filter before each search, along with the
 * purchase order item keys already on the container load, which it reads through the parent
 * panel's own parent. The parent panel is held through a weak reference. Busy state and command
 * refreshes are forwarded to it, so its waiting display and save button follow this list. The
 * vendor and warehouse lookups page on Skip: the first page replaces the collection and later
 * pages append to it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VendorService = OMS.Remote.Services.VendorService;

namespace OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels
{
    public partial class AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel : OMS.ViewModels.Core.Base.ListViewModel<AvailableToLinkToContainerLoadPurchaseOrderItemModel,
        AvailableToLinkToContainerLoadPurchaseOrderItemFilter, AvailableToLinkToContainerLoadPurchaseOrderItemViewModel>
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Weak reference so the list does not keep its parent panel alive; the getter yields null
        /// once the parent is gone or was never set.
        /// </summary>
        private WeakReferenceEx<LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel> _parentViewModel;
        private bool _selectAll;
        private bool _viewAll;
        private SearchItemViewModel _searchItemViewModel;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private string _purchaseOrderNumber;
        private string _sourceNumber;
        private string _referenceNumber;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        public AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel(ViewParams viewParams,
            PurchaseOrderItemService service, NavigationManager navigationManager,
            Messenger messenger, SearchItemViewModel searchItemViewModelViewModel, ITransactionNavigationHelper transactionNavigationHelper,
            VendorService vendorService, WarehouseService warehouseService)
            : base(viewParams, service, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            SearchItemViewModel = searchItemViewModelViewModel;
            // The item picker is restricted once, before any search runs, to items with
            // SearchOnlyLinkedToSlt set and with group items skipped.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.SearchOnlyLinkedToSlt = true;
            SearchItemViewModel.SkipGroupItems = true;
        }

        /// <summary>
        /// The command is disabled for a null item and for stock transfer load orders; any other
        /// item opens through the navigation helper by its business object type and Id.
        /// </summary>
        public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction, CanOpenTransaction);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesByNameCommand, SearchWarehousesByName);

        public LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel>(value);
        }

        /// <summary>
        /// SelectAll has no setter; only ClearFilterWithoutRefresh changes its backing field.
        /// </summary>
        public bool SelectAll => _selectAll;

        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set => SetProperty(ref _selectedWarehouse, value); }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(ref _warehouses, value); }

        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set => SetProperty(ref _searchItemViewModel, value); }

        public VendorListDto SelectedVendor { get => _selectedVendor; set => SetProperty(ref _selectedVendor, value); }

        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => SetProperty(ref _vendors, value); }

        public string PurchaseOrderNumber { get => _purchaseOrderNumber; set => SetProperty(ref _purchaseOrderNumber, value); }

        public string SourceNumber { get => _sourceNumber; set => SetProperty(ref _sourceNumber, value); }

        public string ReferenceNumber { get => _referenceNumber; set => SetProperty(ref _referenceNumber, value); }

        public bool ViewAll { get => _viewAll; set => SetProperty(ref _viewAll, value); }

        /// <summary>
        /// Writes the field and raises the notification directly instead of using SetProperty; the
        /// parent panel uses this to preset the source filter before it initializes or refreshes
        /// the list.
        /// </summary>
        public void SetSourceNumber(string sourceNumber)
        {
            _sourceNumber = sourceNumber;
            RaisePropertyChanged(() => SourceNumber, false);
        }

        public void SetWarehouse(WarehouseDto warehouse)
        {
            _selectedWarehouse = warehouse;
            RaisePropertyChanged(() => SelectedWarehouse, false);
        }

        /// <summary>
        /// The parent is told first, so the whole panel shows the waiting state while this list
        /// works.
        /// </summary>
        public override void Wait(bool state)
        {
            ParentViewModel?.Wait(state);
            base.Wait(state);
        }

        /// <summary>
        /// Resets every filter field without running a search: ViewAll becomes true and the
        /// warehouse falls back to the parent's Warehouse, which is null with no parent.
        /// ClearFilter calls this and then RefreshData.
        /// </summary>
        public void ClearFilterWithoutRefresh()
        {
            SearchItemViewModel.Clear();

            _selectedVendor = null;
            RaisePropertyChanged(nameof(SelectedVendor));

            _purchaseOrderNumber = null;
            RaisePropertyChanged(nameof(PurchaseOrderNumber));

            _sourceNumber = null;
            RaisePropertyChanged(nameof(SourceNumber));

            _referenceNumber = null;
            RaisePropertyChanged(nameof(ReferenceNumber));

            _viewAll = true;
            RaisePropertyChanged(nameof(ViewAll));

            _selectedWarehouse = ParentViewModel?.Warehouse;
            RaisePropertyChanged(nameof(SelectedWarehouse));

            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            RaisePropertiesChanged();
        }

        /// <summary>
        /// The parent's CanSave depends on which rows are selected here, so the parent re-evaluates
        /// its commands too.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rows are built lazily through yield. Each model gets a new row view model from the
        /// locator, with ApplyQty starting at the full Qty, so a row applies its whole quantity
        /// unless the user edits it.
        /// </summary>
        protected override IEnumerable<AvailableToLinkToContainerLoadPurchaseOrderItemViewModel> MapSearchResultToItems(
            IEnumerable<AvailableToLinkToContainerLoadPurchaseOrderItemModel> items)
        {
            foreach (var item in items)
            {
                var purchaseOrderItemViewModel = DependencyLocatorBase.Initialize<AvailableToLinkToContainerLoadPurchaseOrderItemViewModel>();
                purchaseOrderItemViewModel.ParentViewModel = this;
                purchaseOrderItemViewModel.Model = item;
                purchaseOrderItemViewModel.ApplyQty = item.Qty;

                yield return purchaseOrderItemViewModel;
            }
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Any lookup left unselected leaves the matching filter id null.
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.PurchaseOrderNumber = PurchaseOrderNumber;
            Filter.ViewAll = ViewAll;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.SourceName = SourceNumber;
            Filter.ReferenceNumber = ReferenceNumber;
            // Collects the PoItemQtys keys of every non-empty row in the grandparent's Items. For
            // example, rows with keys {5, 7} and {7} give [5, 7, 7], because there is no Distinct.
            Filter.ExistsPurchaseOrderItemIds = ParentViewModel.ParentViewModel.Items.Where(x => !x.IsEmptyItem).SelectMany(x => x.Model.PoItemQtys)
                .Select(x => x.Key).ToList();
        }

        protected override async Task ClearFilter()
        {
            ClearFilterWithoutRefresh();

            await RefreshData();
        }

        private void OpenTransaction(NameDto item)
        {
            _transactionNavigationHelper.OpenTransaction(item.BusinessObjectType, item.Id);
        }

        private bool CanOpenTransaction(NameDto item)
        {
            return item != null && item.BusinessObjectType != BusinessObjectType.StockTransferLoadOrder;
        }

        /// <summary>
        /// Searches only active vendors that are linked to Slt, narrowed to the selected warehouse
        /// when one is set. Skip 0 replaces Vendors with a new collection and later pages append to
        /// it; the method returns false when the page came back empty.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendorsLinkedToSlt(SearchVendorLinkedToSltFilter.FromNameFilter(
                filter.GetNameFilter(), ActiveState.Active, warehouseId: SelectedWarehouse?.Id));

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

        /// <summary>
        /// Same paging as the vendor search, using only the name filter: a first page replaces
        /// Warehouses and later pages append, and an empty page returns false.
        /// </summary>
        private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
        {
            var warehouses = await _warehouseService.Search(filter.GetNameFilter());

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
    }
}
