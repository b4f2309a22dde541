/*
 * Shows a paged sale order item list, loading 100 rows at a time, filtered by customer, warehouse,
 * item, description, order number, date range and a view-all user setting. Customer and warehouse
 * choices load in pages through search commands, and ApplySearchParams copies every picker and
 * text value into the filter before each search. A host can narrow the results through
 * ExternalBuckets, ExternalItemTypes and ExcludeNotLandedCostItems, and its commands are
 * re-evaluated after each load. Company settings read during initialization decide whether
 * store-type warehouses are offered and whether customer display names are returned. A sale order
 * status update message triggers a full refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.Core.Providers;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Reports;

namespace OMS.ViewModels.SaleOrder.List.SaleOrderItem;

public class SaleOrderItemListViewModel : ListViewModel<SaleOrderItemListDto, SaleOrderItemFilter, SaleOrderItemListItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UserSettings _userSettings;
    /// <summary>
    /// Held in a WeakReferenceEx wrapper; the getter returns null when no parent has been assigned.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;

    private bool _selectAll;
    private string? _saleOrderNumber;
    private string? _itemDescription;

    private ObservableRangeCollection<CustomerShortDto>? _customers;
    private CustomerShortDto? _selectedCustomer;

    private ObservableRangeCollection<WarehouseDto>? _warehouses;
    private WarehouseDto? _selectedWarehouse;

    public SaleOrderItemListViewModel(SaleOrderItemService saleOrderItemService, NavigationManager navigationManager, CustomerService customerService,
        Messenger messenger, ViewParams viewParams, SearchItemViewModel searchItemViewModel, WarehouseService warehouseService,
        CompanySettingsProvider companySettingsProvider, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, UserSettings userSettings) : base(viewParams, saleOrderItemService, navigationManager, messenger)
    {
        _customerService = customerService;
        _warehouseService = warehouseService;
        _userSettings = userSettings;
        _companySettingsProvider = companySettingsProvider;
        SearchItemViewModel = searchItemViewModel;
        // The item search gets this list as its parent. DestroyInternal clears that link again.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;

        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        ListFilterDateRange.ParentViewModel = this;

        // Empty lists mean no restriction, because ApplySearchParams copies them into the filter
        // only when they have entries.
        ExternalItemTypes = new List<Shared.Common.Enums.Item.ItemType>();
        ExternalBuckets = new List<SaleOrderBucket>();
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public BaseViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public IList<Shared.Common.Enums.Item.ItemType> ExternalItemTypes { get; set; }

    public IList<SaleOrderBucket> ExternalBuckets { get; set; }

    public bool ExcludeNotLandedCostItems { get; set; }

    /// <summary>
    /// Read-only. It is recalculated after each non-appending load and reset by ClearFilter.
    /// </summary>
    public bool SelectAll => _selectAll;

    public SearchItemViewModel SearchItemViewModel { get; }

    public string? SaleOrderNumber { get => _saleOrderNumber; set { _saleOrderNumber = value; RaisePropertyChanged(nameof(SaleOrderNumber), false); } }

    public string? ItemDescription { get => _itemDescription; set { _itemDescription = value; RaisePropertyChanged(nameof(ItemDescription), false); } }

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

    public ObservableRangeCollection<CustomerShortDto>? Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers), false); } }

    public CustomerShortDto? SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer), false); } }

    public ObservableRangeCollection<WarehouseDto>? Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses), false); } }

    public WarehouseDto? SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(nameof(SelectedWarehouse), false); } }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_saleOrderItemsNotFound;

    protected override long Take => 100;

    public bool ShowCustomerDisplayName { get; set; }
    public bool DateRangeRequired { get; set; }
   
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        // The value is stored on the UserSettings instance rather than here. Changes made to it
        // elsewhere are re-raised through UserSettings_PropertyChanged.
        set => SetProperty(value: value, firstExpression: () => ViewAll, secondExpression: () => _userSettings.ViewAll, obj: _userSettings);
    }

    protected bool ExcludeWarehouseTypeStores { get; set; }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // DateRangeRequired has to be set before initialization for the date range validation to
        // be switched on here.
        ListFilterDateRange.DisabledValidation = !DateRangeRequired;
        await ListFilterDateRange.Initialize();

        CompanySettingsDto companySettings = await _companySettingsProvider.Get();
        // This flag is inverted so that it can be passed directly as excludeWarehouseTypeStore in
        // SearchWarehouses.
        ExcludeWarehouseTypeStores = !companySettings.ShowWarehouseTypeStoreInStoreDropdown;
        ShowCustomerDisplayName = companySettings.ShowCustomerDisplayNameOnOrders;

        return true;
    }

    protected override IEnumerable<SaleOrderItemListItemViewModel> MapSearchResultToItems(IEnumerable<SaleOrderItemListDto> items)
    {
        // Select is deferred, so rows are resolved and initialized when the result is enumerated.
        // Initialize is not awaited, and the parent and model are set right after it starts.
        return items.Select(x =>
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemListItemViewModel>();
            _ = item.Initialize();
            item.ParentViewModel = this;
            item.Model = x;

            return item;
        });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // An empty picker or item search produces a null id in the filter.
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.WarehouseId = SelectedWarehouse?.Id;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.ItemDescription = ItemDescription;
        Filter.OrderNumber = SaleOrderNumber;
        // The date range is sent whether or not it is required, and RequiredOrderDate tells the
        // filter which case applies.
        Filter.RequiredOrderDate = DateRangeRequired;
        Filter.OrderDateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.OrderDateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.ViewAll = ViewAll;
        Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;

        // When the external lists are empty, Filter.Buckets and Filter.ItemTypes are left
        // unchanged.
        if (ExternalBuckets != null && ExternalBuckets.Count > 0)
        {
            Filter.Buckets = ExternalBuckets;
        }

        if (ExternalItemTypes != null && ExternalItemTypes.Count > 0)
        {
            Filter.ItemTypes = ExternalItemTypes;
        }
    }

    protected override async Task ClearFilter()
    {
        SearchItemViewModel.Clear();
        SelectedCustomer = null;
        SelectedWarehouse = null;
        ItemDescription = null;
        SaleOrderNumber = null;
        ListFilterDateRange?.Clear();
        // SelectAll is reset before the new search so that it does not reflect the previous result
        // set.
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), false);

        await Search(true);
    }

    protected override Task<bool> InitColumnPicker()
    {
        return Task.FromResult(true);
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // WPF's PropertyChangedEventManager subscribes weakly, and string.Empty listens for every
        // property change on the settings object.
        PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
        // Every UpdateSaleOrderStatus message leads to UpdateSaleOrder, which reloads the list.
        Messenger.Register<long?>(EventMessageTypes.UpdateSaleOrderStatus, UpdateSaleOrder, this);
    }

    protected override void DestroyInternal()
    {
        // The weak handler is removed and the item search's parent link is cleared before base
        // cleanup runs.
        PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

        SearchItemViewModel.ParentViewModel = null;
        base.DestroyInternal();
    }

    protected override Task ActionAfterLoad(bool concat)
    {
        base.ActionAfterLoad(concat);
        if (!concat)
        {
            // This runs only on a fresh load; appending a page leaves SelectAll as it was. For
            // example, three rows that are all selected give true, while an empty list gives false
            // because of the Count check.
            _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
            RaisePropertyChanged(nameof(SelectAll), false);
        }

        // The parent's commands are re-evaluated after every load, including appended pages.
        ParentViewModel?.RaiseCanExecuteChanged();

        return Task.CompletedTask;
    }

    private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the change notification is raised here; the list is not searched again.
        RaisePropertyChanged(nameof(ViewAll), false);
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter, showWithInactive: false, returnCustomerDisplayName: ShowCustomerDisplayName);
        // Skip 0 means a first page, so the collection is replaced. Any later page is appended to
        // it. The return value reports whether this page had any results.
        if (filter.Skip == 0)
        {
            Customers = new(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        return customers.Any();
    }


    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // Searches by name and leaves out store-type warehouses when the company settings say so.
        // Paging works the same way as in the customer search.
        var warehouses = await _warehouseService.Search(filter.GetNameFilter(), excludeWarehouseTypeStore: ExcludeWarehouseTypeStores);
        if (filter.Skip == 0)
        {
            Warehouses = new(warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }

        return warehouses.Any();
    }

    private void UpdateSaleOrder(long? model)
    {
        // The sale order id in the message is ignored, and the whole list is refreshed without
        // awaiting.
        _ = RefreshData();
    }
}
