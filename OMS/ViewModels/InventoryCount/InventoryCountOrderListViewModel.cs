/*
 * Lists inventory count orders for one bucket at a time and keeps the filter values the view binds
 * to. Before each search, ApplySearchParams copies those values into the shared Filter, and
 * RefreshCounters sends that same Filter to the service. Four lookup commands page warehouses,
 * users, items and scan locations into the collections the pickers show. The saved and updated
 * messages both trigger a full reload. Delete asks the user to confirm against the server's delete
 * plan and then broadcasts the updated message, so this list and any other listener reload.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryCount.List;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Remote.Services.User;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services;
using OMS.Domain;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.ViewModels.InventoryCount.Edit;

namespace OMS.ViewModels.InventoryCount;
public class InventoryCountOrderListViewModel : ListViewModel<InventoryCountOrderListItemDto, InventoryCountOrderFilter, InventoryCountOrderListItemDto>
{
    private readonly InventoryCountService _service;
    private readonly UserService _userService;
    private readonly WarehouseService _warehouseService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ItemService _itemService;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    /// <summary>
    /// Replaced as a whole by RefreshCounters on each counter refresh; the setter raises no change
    /// notice.
    /// </summary>
    private InventoryCountOrderCounters _counter;
    private ObservableRangeCollection<SellingItemModel> _filterItems;
    private SellingItemModel _selectedFilterItem;
    private DateRange _dateRange;
    private NameDto _warehouse;
    private UserListItemModel _user;
    private ObservableRangeCollection<UserListItemModel> _users;
    private ObservableRangeCollection<NameDto> _warehouses;
    private InventoryCountBucket _bucket;
    private string _number;
    private string _memo;
    private ObservableRangeCollection<InventoryLocationListDto> _locations;
    private InventoryLocationListDto _location;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    private ObservableCollection<BrandDto> _selectedBrands;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;

    public InventoryCountOrderListViewModel(ViewParams viewParams,
        InventoryCountService service,
        NavigationManager navigationManager,
        Messenger messenger,
        UserService userService,
        WarehouseService warehouseService,
        NavigationExplorer navigationExplorer,
        ItemService itemService,
        InventoryLocationService inventoryLocationService,
        BrandService brandService,
        CategoryService categoryService) : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _userService = userService;
        _warehouseService = warehouseService;
        _navigationExplorer = navigationExplorer;
        _itemService = itemService;
        _inventoryLocationService = inventoryLocationService;
        _brandService = brandService;
        _categoryService = categoryService;

        // The selections start as empty collections, not null, because ApplySearchParams
        // enumerates them on every search and would throw on null.
        this.SelectedBrands = new ObservableCollection<BrandDto>();
        this.SelectedCategories = new ObservableCollection<NameDescriptionDto>();
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehouses);
    public AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand => GetAsyncCommand(() => SearchUsersCommand, SearchUsers);
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
    public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand => GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName);
    /// <summary>
    /// The setter raises no change notice, so SearchItemsByNameAsync raises it itself after it
    /// replaces the collection. The same holds for Warehouses, Users and Locations.
    /// </summary>
    public ObservableRangeCollection<SellingItemModel> FilterItems { get => _filterItems; set => _filterItems = value; }
    public SellingItemModel SelectedFilterItem { get => _selectedFilterItem; set => SetProperty(ref _selectedFilterItem, value); }
    public InventoryCountOrderCounters Counter { get => _counter; set => _counter = value; }
    /// <summary>
    /// The bucket listed, In Process at start; choosing another searches.
    /// </summary>
    public InventoryCountBucket Bucket
    {
        get => _bucket;
        set
        {
            // A search runs only when SetProperty reports a change, so picking the current bucket
            // again does not reload. Forget starts the search without awaiting it, so the setter
            // returns at once.
            if (SetProperty(() => Bucket, ref _bucket, value))
                Search().Forget();
        }
    }
    public string Number { get => _number; set => SetProperty(ref _number, value); }
    public DateRange DateRange { get => _dateRange; set => SetProperty(ref _dateRange, value); }
    public InventoryLocationListDto Location { get => _location; set => SetProperty(ref _location, value); }
    public NameDto Warehouse { get => _warehouse; set => SetProperty(ref _warehouse, value); }
    public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set => _warehouses = value; }
    public UserListItemModel User { get => _user; set => SetProperty(ref _user, value); }
    public ObservableCollection<BrandDto> Brands { get => _brands; set => SetProperty(ref _brands, value); }
    public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(ref _selectedBrands, value); }
    public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set => SetProperty(ref _categories, value); }
    public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set => SetProperty(ref _selectedCategories, value); }
    public ObservableRangeCollection<UserListItemModel> Users { get => _users; set => _users = value; }
    public ObservableRangeCollection<InventoryLocationListDto> Locations { get => _locations; set => _locations = value; }
    public string Memo { get => _memo; set => SetProperty(ref _memo, value); }

    protected override async Task<bool> InitializeInternal()
    {
        // The base initialization runs first; its result is what this method returns, even after
        // the dictionaries load.
        var isInitialized = await base.InitializeInternal();
        var brands = await _brandService.GetAll();
        Brands = new ObservableCollection<BrandDto>(brands);
        // The brand and category dictionaries load once per view. The pickers choose from these
        // lists, and the Selected collections hold the chosen entries.
        var categories = await _categoryService.GetAll(false, false); 
        Categories = new ObservableCollection<NameDescriptionDto>(categories); 
        // Both messages go to one handler, which reloads the whole list whatever the order id.
        Messenger.Register<long>(EventMessageTypes.InventoryCountOrderUpdated, InventoryCountOrderUpdated, this);
        Messenger.Register<long>(EventMessageTypes.InventoryCountOrderSaved, InventoryCountOrderUpdated, this);
        return isInitialized;
    }

    /// <summary>
    /// Search results and list rows share one DTO type, so they pass through unchanged.
    /// </summary>
    protected override IEnumerable<InventoryCountOrderListItemDto> MapSearchResultToItems(IEnumerable<InventoryCountOrderListItemDto> items)
    {
        return items;
    }

    protected override async Task RefreshCounters()
    {
        // The counters use the Filter as the last ApplySearchParams left it, so they match the
        // current list criteria.
        Counter = await _service.LoadCounters(Filter);
    }

    protected override async Task ClearFilter()
    {
        // Every criterion except Bucket is reset, so the user stays on the same bucket after
        // clearing.
        Number = null;
        DateRange = null;
        Warehouse = null;
        User = null;
        Memo = null;
        Location = null;
        SelectedFilterItem = null;
        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        SelectedCategories = new ObservableCollection<NameDescriptionDto>();
        // forceClearItems is passed so the list is emptied before the unfiltered results arrive.
        await Search(forceClearItems: true);
    }

    protected override void ApplySearchParams()
    {
        Filter.Number = this.Number;
        // A missing or empty range clears both bounds. Otherwise both come from the range, so a
        // range of the 1st to the 10th sends DateFrom as the 1st and DateTo as the 10th.
        if (DateRange is null || DateRange.IsEmpty)
        {
            Filter.DateFrom = Filter.DateTo = null;
        }
        else
        {
            Filter.DateFrom = DateRange.StartDate;
            Filter.DateTo = DateRange.EndDate;
        }

        Filter.WarehouseId = Warehouse?.Id;
        Filter.UserId = User?.Id;
        Filter.Memo = Memo;
        Filter.Bucket = Bucket;
        Filter.ItemId = SelectedFilterItem?.Id;
        Filter.ScanLocationId = Location?.Id;
        // Entries without an Id are dropped. An empty selection sends an empty list rather than
        // null.
        Filter.BrandIds = SelectedBrands.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
    }

    protected override async Task Delete()
    {
        // Nothing happens when no row is selected or the selected row has no Id.
        if (SelectedModel?.Id == null)
            return;

        // As the editor's Delete: what the delete would remove (a generated order takes its whole batch) is asked
        // about, and the list reloads only when the server deleted it.
        var id = SelectedModel.Id.Value;
        // The delete plan is loaded before the user is asked, so the confirmation can describe
        // everything that will go.
        if (!await InventoryCountOrderEditViewModel.ConfirmDeleteOrder(ViewParams, new InventoryCountConfirmationBuilder(), await _service.LoadDeletePlan(id)))
            return;

        // The list does not reload here. The message reaches InventoryCountOrderUpdated, which is
        // registered for it, and reaches any other view that listens.
        if ((await _service.Delete(id)).Deleted)
            Messenger.Send(EventMessageTypes.InventoryCountOrderUpdated, id);
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowInventoryCountOrder();
    }

    /// <summary>
    /// The id is ignored; every order change reloads the whole list through RefreshData without
    /// awaiting it.
    /// </summary>
    private void InventoryCountOrderUpdated(long id)
    {
        RefreshData().Forget();
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var items = await _warehouseService.SearchByName(filter.GetNameFilter(), true);

        // Skip tells a first page from a later one. With Skip 0 the collection is replaced and
        // change is raised; with Skip 20 the next page is appended to the current collection.
        if (filter.Skip > 0)
        {
            Warehouses.AddRange(items);
        }
        else
        {
            Warehouses = new ObservableRangeCollection<NameDto>(items);
            RaisePropertyChanged(() => Warehouses);
        }

        // Returns whether this page brought any rows.
        return items.Any();
    }

    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // Group items and assembly items are included in the picker results along with ordinary
        // items.
        var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            IncludeGroups = true,
            IncludeAssemblyItems = true,
        });

        if (filter.Skip == 0)
        {
            FilterItems = new ObservableRangeCollection<SellingItemModel>(items);
            RaisePropertyChanged(() => FilterItems);
        }
        else
        {
            FilterItems.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchUsers(SearchFilterModel filter)
    {
        // Users are loaded in one request with no paging. A request for a later page returns true
        // without loading anything, and the list from the first call stays.
        if (filter.Skip != 0)
        {
            return true;
        }

        var items = await _userService.SearchByName(filter.Search, null, true);

        Users = new ObservableRangeCollection<UserListItemModel>(items);
        RaisePropertyChanged(() => Users);

        return true;
    }
    private async Task<bool> SearchLocationsByName(SearchFilterModel obj)
    {
        // WarehouseId is null when no warehouse is chosen, so the location picker follows whatever
        // warehouse the filter currently holds.
        var filter = new InventoryLocationFilter()
        {
            Name = obj.Search,
            OrderBy = obj.OrderBy,
            OrderDirection = obj.OrderDirection,
            Skip = obj.Skip,
            Take = obj.Take,
            WarehouseId = Warehouse?.Id,
        };

        var items = await _inventoryLocationService.Search(filter);
        // The result is turned into an array once, so both AddRange and Any read the same data.
        // The cast skips the copy when the service already returned an array.
        var itemsArr = items as InventoryLocationListDto[] ?? items.ToArray();
        if (filter.Skip > 0)
        {
            Locations.AddRange(itemsArr);
        }
        else
        {
            Locations = new ObservableRangeCollection<InventoryLocationListDto>(itemsArr);
            RaisePropertyChanged(() => Locations);
        }

        return itemsArr.Any();
    }
}
