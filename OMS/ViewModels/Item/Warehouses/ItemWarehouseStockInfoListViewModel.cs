/*
 * Lists outbound stock rows for a selling item, optionally narrowed to one warehouse.
 * ApplySearchParams copies the chosen item and warehouse into the filter, and InitParams
 * preselects both by id. Two paged search commands feed the item and warehouse pickers: a request
 * with Skip 0 replaces the picker list, and later pages are appended to it. After each load,
 * ShowOutSideQty reports whether any row carries an outbound quantity.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.Warehouses;

public class ItemWarehouseStockInfoListViewModel : ListViewModel<ItemWarehouseOutboundInfoDto, ItemWarehouseStockInfoFilterModel,
    ItemWarehouseOutboundInfoDto>
{
    private readonly ItemService _itemService;
    private readonly WarehouseService _warehouseService;
    
    private ObservableRangeCollection<SellingItemModel> _sellingItems;
    private ObservableRangeCollection<NameDto> _warehouses;
    private NameDto _warehouse;
    private SellingItemModel _selectedSellingItem;
    private bool _showOutSideQty;

    public ItemWarehouseStockInfoListViewModel(ViewParams viewParams, ItemService service, NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService) : base(viewParams, service, navigationManager, messenger)
    {
        _itemService = service;
        _warehouseService = warehouseService;
    }
    
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
    
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);
    
    public bool ShowOutSideQty => _showOutSideQty;
    
    /// <summary>
    /// Raises a notification on every assignment, even when the value is unchanged.
    /// </summary>
    public SellingItemModel SelectedSellingItem { get => _selectedSellingItem; set { _selectedSellingItem = value; RaisePropertyChanged(() => SelectedSellingItem); } }

    public ObservableRangeCollection<SellingItemModel> SellingItems => _sellingItems;
    
    public ObservableRangeCollection<NameDto> Warehouses => _warehouses;
    
    public NameDto Warehouse { get => _warehouse; set { _warehouse = value; RaisePropertyChanged(() => Warehouse); } }

    /// <summary>
    /// Returns whether the page had any results. With Skip 0, such as a fresh search term, the list
    /// is rebuilt; otherwise the page is appended to the existing list.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var models = await _warehouseService.SearchByName(filter.GetNameFilter(), false);

        if (filter.Skip == 0)
        {
            _warehouses = new ObservableRangeCollection<NameDto>(models);
            RaisePropertyChanged(() => Warehouses);
        }
        else
        {
            Warehouses.AddRange(models);
        }
        
        return models.Any();
    }

    #region Private methods

    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // Restricts results to sale units of measure and includes assembly items.
        var models = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.SaleUoM,
            IncludeAssemblyItems = true
        });

        if (filter.Skip == 0)
        {
            _sellingItems = new ObservableRangeCollection<SellingItemModel>(models);
            RaisePropertyChanged(() => SellingItems);
        }
        else
        {
            SellingItems.AddRange(models);
        }
        
        return models.Any();
    }

    protected override Task ActionAfterLoad(bool concat)
    {
        // Recomputed over every loaded row regardless of concat; an empty list gives false.
        _showOutSideQty = Items.Any(x => x.OutboundStockQty.HasValue);
        RaisePropertyChanged(() => ShowOutSideQty);

        return Task.CompletedTask;
    }

    protected override IEnumerable<ItemWarehouseOutboundInfoDto> MapSearchResultToItems(IEnumerable<ItemWarehouseOutboundInfoDto> items)
    {
        // Search results already have the row type, so they pass through unchanged.
        return items;
    }

    protected override void ApplySearchParams()
    {
        // A missing selection puts a null id into the filter.
        Filter.ItemId = SelectedSellingItem?.Id;
        Filter.WarehouseId = Warehouse?.Id;
    }
    
    protected override async Task ClearFilter()
    {
        // Fields are cleared directly and notified afterwards, then a new search runs with the
        // emptied criteria.
        _selectedSellingItem = null;
        _warehouse = null;
        RaisePropertyChanged(() => SelectedSellingItem);
        RaisePropertyChanged(() => Warehouse);
        
        await Search();
    }

    #endregion
    
    /// <summary>
    /// Loads the item by passing its id as a one-element id list. When warehouseId is null, the
    /// current warehouse is left unchanged. Notifications are raised only after both lookups, and
    /// the method returns true once it completes.
    /// </summary>
    public async Task<bool> InitParams(long itemId, long? warehouseId)
    {
        var model = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel{Ids = new List<long>{itemId}});
        _selectedSellingItem = model;

        if (warehouseId.HasValue)
        {
            _warehouse = await _warehouseService.Get(warehouseId.Value);
        }
        
        RaisePropertyChanged(() => SelectedSellingItem);
        RaisePropertyChanged(() => Warehouse);

        return true;
    }
}
