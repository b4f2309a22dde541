/*
 * Shows the lot sale history for one item and one customer, split into rows from the current sale
 * orders and all other rows. InitializeInternal reads the LotsHistoryInputModel and loads company
 * settings. It then fills the customer, warehouse and item through their backing fields, so no
 * property setter starts a load, and finally loads history once. After that, setting the item or
 * customer through the properties reloads history in the background. The search commands page
 * items and customers for the pickers, and OpenLinkedDocument opens the transaction behind a
 * history row.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Lots.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Lots
{
    public partial class LotsHistoryViewModel : EditViewModel<LotsHistoryInputModel>
    {
        private readonly ItemService _itemService;
        private readonly WarehouseService _warehouseService;
        private readonly CustomerService _customerService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SaleOrderService _saleOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;


        private ObservableRangeCollection<SellingItemModel> _items;
        private SellingItemModel _selectedItem;

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;

        private WarehouseDto _selectedWarehouse;

        private ObservableRangeCollection<LotSoldHistoryItemDto> _currentOrderHistory;
        private ObservableRangeCollection<LotSoldHistoryItemDto> _otherHistory;

        public LotsHistoryViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            ItemService itemService,
            NavigationManager navigationManager,
            CompanySettingsProvider companySettingsProvider,
            Messenger messenger, WarehouseService warehouseService,
            CustomerService customerService,
            SaleOrderService saleOrderService,
            ITransactionNavigationHelper transactionNavigationHelper
        ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _warehouseService = warehouseService;
            _customerService = customerService;
            _saleOrderService = saleOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchItemsByNameCommand, async filter => await SearchItemsByName(filter));

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchCustomersByNameCommand, async filter => await SearchCustomersByName(filter));

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        /// <summary>
        /// Validation requires an item; initialization sets it from CurrentItemId.
        /// </summary>
        [RequiredRule]
        public SellingItemModel SelectedItem { get => _selectedItem; set { SetProperty(() => SelectedItem, ref _selectedItem, value); LoadHistory().Forget(); } }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }

        /// <summary>
        /// Validation requires a customer; initialization sets it from CustomerId.
        /// </summary>
        [RequiredRule]
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); LoadHistory().Forget(); } }

        /// <summary>
        /// Read-only; assigned only during initialization and sent as the warehouse filter of the
        /// history request.
        /// </summary>
        public WarehouseDto SelectedWarehouse => _selectedWarehouse;

        public ObservableRangeCollection<LotSoldHistoryItemDto> CurrentOrderHistory
        {
            get => _currentOrderHistory;
            set => SetProperty(() => CurrentOrderHistory, ref _currentOrderHistory, value);
        }
        public ObservableRangeCollection<LotSoldHistoryItemDto> OtherHistory
        {
            get => _otherHistory;
            set => SetProperty(() => OtherHistory, ref _otherHistory, value);
        }

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, LotSoldHistoryItemDto>
            (() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        private void OpenLinkedDocument(LotSoldHistoryItemDto model)
        {
            // Rows without an order id have no document to open.
            if (model == null || !model.OrderId.HasValue) { return; }

            _transactionNavigationHelper.OpenTransaction(model.OrderType, model.OrderId);
        }

        /// <summary>
        /// Taken from company settings; sent as ExcludeStorageLocations in both the initial item
        /// load and item searches.
        /// </summary>
        protected bool DontAutomaticallyAllocateFromStorageLocation { get; set; }
        /// <summary>
        /// Taken from company settings; decides whether customer loads and searches return display
        /// names.
        /// </summary>
        public bool ShowCustomerDisplayName { get; set; }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var model = ViewParams.Get<LotsHistoryInputModel>("InputModel");

            Model = model;

            // Empty collections give the grids non-null sources even when LoadHistory returns
            // early for a missing item or customer.
            CurrentOrderHistory = new ObservableRangeCollection<LotSoldHistoryItemDto>();
            OtherHistory = new ObservableRangeCollection<LotSoldHistoryItemDto>();

            // Wait stays on across every awaited load below; LoadHistory is called with
            // isInitialLoad so it leaves Wait alone until this method turns it off.
            Wait(true);
            var settings = await _companySettingsProvider.Get();

            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            DontAutomaticallyAllocateFromStorageLocation = settings.DontAutomaticallyAllocateFromStorageLocation;

            if (Model.CustomerId.HasValue)
            {
                var customer = await _customerService.LoadById(Model.CustomerId.Value, ShowCustomerDisplayName, false);
                // Writes the field rather than the property, so no history load starts before the
                // item is known.
                _selectedCustomer = customer;
            }

            // AllocationWarehouseId takes priority over WarehouseId; if neither is set the
            // warehouse stays null and history is not filtered by warehouse.
            if (Model.AllocationWarehouseId.HasValue)
            {
                var warehouse = await _warehouseService.Get(Model.AllocationWarehouseId.Value);

                _selectedWarehouse = warehouse;
            }
            else if (Model.WarehouseId.HasValue)
            {
                var warehouse = await _warehouseService.Get(Model.WarehouseId.Value);

                _selectedWarehouse = warehouse;
            }

            if (Model.CurrentItemId.HasValue)
            {
                // Loads the preselected item with the same stock context as SearchItemsByName, so
                // it matches the shape of search results.
                var item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                {
                    Ids = new List<long> { Model.CurrentItemId.Value },
                    WarehouseId = Model.WarehouseId,
                    AllocationWarehouseId = Model.AllocationWarehouseId,
                    CustomerId = Model.CustomerId,
                    UnitOfMeasureId = Model.UnitOfMeasureId,
                    CheckOtherStock = Model.CheckOtherStores,
                    ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
                });

                _selectedItem = item;
            }

            // Awaited, unlike the setters' background calls, so initialization finishes only after
            // history is loaded.
            await LoadHistory(isInitialLoad: true);

            Wait(false);

            return true;
        }

        private async Task<bool> LoadHistory(bool isInitialLoad = false)
        {
            // Returns false without touching the lists when either selection or its id is missing.
            if (SelectedItem?.Id == null || SelectedCustomer?.Id == null)
            {
                return false;
            }

            // Clears both lists before the request so rows from a previous selection are not shown
            // while the new history loads.
            CurrentOrderHistory = new ObservableRangeCollection<LotSoldHistoryItemDto>();
            OtherHistory = new ObservableRangeCollection<LotSoldHistoryItemDto>();

            if (!isInitialLoad)
            {
                Wait(true);
            }

            var history = await _saleOrderService.LotSoldHistory(new LotSoldHistoryModel
            {
                ItemIds = new List<long> { SelectedItem.Id.Value },
                CustomerId = SelectedCustomer.Id,
                WarehouseId = SelectedWarehouse?.Id
            });

            if (!isInitialLoad)
            {
                Wait(false);
            }

            // A null SaleOrderIds falls back to an empty list, which sends every row to
            // OtherHistory.
            var currentSaleOrderIds = Model.SaleOrderIds?.Distinct().ToList() ?? new List<long>();

            // A row counts as current only if it is a SaleOrder whose OrderId is in the list. For
            // example, with SaleOrderIds [5, 7] a SaleOrder row with OrderId 5 lands here, while a
            // row of another document type with OrderId 5 goes to OtherHistory.
            CurrentOrderHistory = new ObservableRangeCollection<LotSoldHistoryItemDto>(
                history.Where(x => x.OrderType == BusinessObjectType.SaleOrder && (x.OrderId.HasValue && currentSaleOrderIds.Contains(x.OrderId.Value))).OrderByDescending(x => x.SoldDate)
            );

            // This is the exact negation of the current-order filter, so each row lands in one
            // list only; both lists are ordered newest first by SoldDate.
            OtherHistory = new ObservableRangeCollection<LotSoldHistoryItemDto>(
                history.Where(x => x.OrderType != BusinessObjectType.SaleOrder || !(x.OrderId.HasValue && currentSaleOrderIds.Contains(x.OrderId.Value))).OrderByDescending(x => x.SoldDate)
            );

            return true;
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.Item,
                IncludeAssemblyItems = true,
                WarehouseId = Model.WarehouseId,
                AllocationWarehouseId = Model.AllocationWarehouseId,
                CheckOtherStock = Model.CheckOtherStores,
                CustomerId = Model.CustomerId,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
            });

            // Skip 0 starts a new search and replaces the list; later pages append. The return
            // value tells whether this page had any rows.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                // Requires an earlier first-page search, since Items is only created when Skip is
                // 0.
                Items.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Uses the same paging scheme as SearchItemsByName: the first page replaces Customers,
            // later pages append, and the result tells whether any rows came back.
            var customers = await _customerService.SearchCustomersByName(filter, true, returnCustomerDisplayName: ShowCustomerDisplayName);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }
    }
}
