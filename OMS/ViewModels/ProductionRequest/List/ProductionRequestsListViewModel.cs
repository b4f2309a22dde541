/*
 * Drives the production requests list. Before each search, ApplySearchParams copies the filter
 * inputs into Filter: customer, warehouse, item, description, PO, order number, status and the
 * landed-cost flag. Results come 100 at a time and are wrapped in row view models resolved from
 * the dependency container. The customer and warehouse pickers use paged search commands that
 * replace their collection on the first page and append on later pages. After a load that does not
 * append, SelectAll is recomputed from the rows. After every load the owning ParentViewModel is
 * told to re-check its commands, and ClearFilter resets every input and searches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Production;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.ProductionRequest.List;

public class ProductionRequestsListViewModel : ListViewModel<ProductionRequestListDto, ProductionRequestListFilter, ProductionRequestListItemViewModel>
{
    /// <summary>
    /// Held in a WeakReferenceEx and read through ?., so a missing parent simply skips command
    /// refreshes.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private CustomerShortDto _selectedCustomer;
    private string _itemDescription;
    private string _customerPo;
    private bool _selectAll;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private NewProductionStatus? _status;
    private WarehouseDto _selectedWarehouse;
    private string _orderNumber;

    public BaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    public ProductionRequestsListViewModel(ViewParams viewParams, ProductionRequestService service, NavigationManager navigationManager,
        Messenger messenger, CustomerService customerService, WarehouseService warehouseService, SearchItemViewModel searchItemViewModel) : base(viewParams, service, navigationManager, messenger)
    {
        _customerService = customerService;
        _warehouseService = warehouseService;
        SearchItemViewModel = searchItemViewModel;
        // Points the injected item picker back at this list and sets its IsNotNeedRefresh flag
        // before it is used.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    /// <summary>
    /// A plain auto-property with no change notification; its value is only read when
    /// ApplySearchParams builds the filter.
    /// </summary>
    public bool ExcludeNotLandedCostItems
    {
        get;
        set;
    }
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers)); } }
    public SearchItemViewModel SearchItemViewModel { get; }
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); } }
    public NewProductionStatus? Status { get => _status; set { _status = value; RaisePropertyChanged(nameof(Status)); } }
    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(nameof(SelectedWarehouse)); } }
    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses)); } }
    public string ItemDescription { get => _itemDescription; set { _itemDescription = value; RaisePropertyChanged(nameof(ItemDescription)); } }
    public string OrderNumber { get => _orderNumber; set { _orderNumber = value; RaisePropertyChanged(nameof(OrderNumber)); } }
    public string CustomerPO { get => _customerPo; set { _customerPo = value; RaisePropertyChanged(nameof(CustomerPO)); } }
    /// <summary>
    /// Has no setter; ActionAfterLoad and ClearFilter write the field and raise the notification
    /// themselves.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Paging rule: Skip 0 starts a new collection and later pages append to it. The result is
    /// false when the page came back empty.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter, true);
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            // Appending relies on an earlier Skip 0 call having created Customers.
            Customers.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // ToArray fetches the result once, so the Any check and AddRange do not enumerate the
        // service result twice.
        var result = (await _warehouseService.Search(filter.GetNameFilter()))
            .ToArray();
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
        }
        else
        {
            Warehouses.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Wait() and Wait(false) bracket the base initialization, and Status is re-announced
    /// afterwards so the view reads its current value.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        Wait();
        await base.InitializeInternal();
        RaisePropertyChanged(nameof(Status));
        Wait(false);
        return true;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // An empty picker puts null into the filter id rather than a default id.
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.CustomerPO = CustomerPO;
        Filter.ItemDescription = ItemDescription;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.WarehouseId = SelectedWarehouse?.Id;
        Filter.OrderNumber = OrderNumber;
        Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;
        // The enum goes to the filter as its int value; null stays null, so no status condition is
        // sent.
        Filter.Status = Status is null ? default(int?) : (int)Status;
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        await base.ActionAfterLoad(concat);
        // concat is true when a page is appended; SelectAll is only recomputed on a fresh load.
        if (concat == false)
        {
            // All() is true for an empty list, so the Count check is needed. With 0 rows the
            // result is false; with 3 rows and one unselected it is also false.
            _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
            RaisePropertyChanged(() => SelectAll);
        }

        // Runs after both fresh and appended loads, so commands that depend on the rows are
        // re-checked each time.
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    protected override async Task ClearFilter()
    {
        Status = null;
        SelectedWarehouse = null;
        SelectedCustomer = null;
        SearchItemViewModel.Clear();
        ItemDescription = null;
        CustomerPO = null;
        OrderNumber = null;
        // Written through the field because SelectAll has no setter.
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));
        await Search(true);
    }

    protected override IEnumerable<ProductionRequestListItemViewModel> MapSearchResultToItems(IEnumerable<ProductionRequestListDto> items)
    {
        // The Select is deferred, so row view models are only created when the result is
        // enumerated, and each enumeration creates a new set.
        return items.Select(x =>
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ProductionRequestListItemViewModel>();
            // Parent and Model are set before Initialize so the row has its data and its parent
            // link when it starts.
            vm.ParentViewModel = this;
            vm.Model = x;
            // Initialize is not awaited (Forget), so a row may still be initializing after it is
            // returned and added.
            vm.Initialize().Forget();
            return vm;
        });
    }

    /// <summary>
    /// Page size for each load of this list.
    /// </summary>
    protected override long Take => 100;
}
