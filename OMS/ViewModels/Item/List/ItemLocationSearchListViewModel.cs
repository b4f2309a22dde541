/*
 * Searches where items are stocked, filtered by item, warehouse and inventory location, and shows
 * the results 100 rows per page. The base list class runs the search. This class fills its filter
 * in ApplySearchParams from the item picker, the selected warehouse and the selected location, and
 * turns each result into a row view model that points back to this list. The warehouse and
 * location pickers load page by page: the first page replaces their collection and later pages are
 * appended. Selected rows are handed to the inventory adjustment or location movement screens
 * through the shared ViewParams dictionary, which must be filled before each navigation call.
 */
using System.IO;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.List;

public class ItemLocationSearchListViewModel : ListViewModel<ItemLocationSearchDto, ItemLocationSearchFilter, ItemLocationSearchListItemViewModel>
{
    private readonly ItemService _itemService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly DialogHelper _dialogHelper;
    private readonly WarehouseService _warehouseService;
    private readonly SecurityManager _securityManager;


    /// <summary>
    /// Only the setters and ClearFilter change the picker selections. ApplySearchParams reads them
    /// into the filter.
    /// </summary>
    private InventoryLocationListDto _selectedLocation;
    private ObservableRangeCollection<InventoryLocationListDto> _locations;
    /// <summary>
    /// Changed only by CheckSelection and ClearFilter, because SelectAll has no setter.
    /// </summary>
    private bool _selectAll;
    /// <summary>
    /// Set only in InitializeInternal, and only when the user has the search-filter role. For other
    /// users it stays null, so ClearFilter leaves no warehouse selected.
    /// </summary>
    private WarehouseDto _defaultWarehouse;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;

    public ItemLocationSearchListViewModel(

        ColumnSelectorViewModel columnSelector,
        ViewParams viewParams,
        ItemService itemService,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        InventoryLocationService inventoryLocationService,
        SearchItemViewModel searchItemViewModel,
        DialogHelper dialogHelper,
        WarehouseService warehouseService,
        SecurityManager securityManager

    ) : base(viewParams, itemService, navigationManager, messenger)

    {
        ColumnSelector = columnSelector;
        _itemService = itemService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _inventoryLocationService = inventoryLocationService;
        SearchItemViewModel = searchItemViewModel;
        // The item picker gets a reference back to this list.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        _dialogHelper = dialogHelper;
        _warehouseService = warehouseService;
        _securityManager = securityManager;
    }

    /// <summary>
    /// Both row actions are enabled only while at least one row is selected (see CanAction).
    /// </summary>
    public SimpleAsyncDelegateCommand InventoryAdjustmentCommand => GetAsyncCommand(() => InventoryAdjustmentCommand, InventoryAdjustmentAsync, CanAction);

    public DelegateCommand MoveCommand => GetCommand(() => MoveCommand, MoveItem, CanAction);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand => GetAsyncCommand(() => LoadLocationItemsByNameCommand, LoadLocationItemsByName);

    public bool SelectAll => _selectAll;

    public SearchItemViewModel SearchItemViewModel { get; set; }
    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }

    public InventoryLocationListDto SelectedLocation { get => _selectedLocation; set { _selectedLocation = value; RaisePropertyChanged(() => SelectedLocation); } }
    public ObservableRangeCollection<InventoryLocationListDto> Locations
    {
        get => _locations;
        set
        {
            _locations = value;
            RaisePropertyChanged(() => Locations);
        }
    }

    /// <summary>
    /// Recomputes the header checkbox from the rows. With three rows and two selected it becomes
    /// false. An empty Items collection gives true, because All holds for no elements.
    /// </summary>
    public void CheckSelection()
    {
        if (Items == null) return;
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    /// <summary>
    /// Page size used by the base list for paging search results.
    /// </summary>
    protected override long Take => 100;

    protected override async Task<bool> InitializeInternal()
    {
        // Loads the user's default warehouse before the base initialization runs. The backing
        // field is set directly, so the change notification is raised by hand.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.InventoryLocationSearchFilter))
        {
            _defaultWarehouse = await _warehouseService.GetDefaultByUser();
            _selectedWarehouse = _defaultWarehouse;
            RaisePropertyChanged(() => SelectedWarehouse);
        }
        await base.InitializeInternal();
        return true;
    }

    protected override IEnumerable<ItemLocationSearchListItemViewModel> MapSearchResultToItems(IEnumerable<ItemLocationSearchDto> items)
    {
        // Select is lazy, so every enumeration resolves new row view models from the container.
        // Each row gets its DTO and this list as parent.
        return items.Select(x =>
        {
            ItemLocationSearchListItemViewModel model = DependencyLocatorBase.DependencyContainer.Resolve<ItemLocationSearchListItemViewModel>();
            model.Model = x;
            model.ParentViewModel = this;
            return model;
        });
    }

    /// <summary>
    /// Runs the base filter setup first, then writes the three picker IDs. A picker with nothing
    /// selected sets its filter field to null.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.LocationId = SelectedLocation?.Id;
        Filter.WarehouseId = SelectedWarehouse?.Id;
    }

    /// <summary>
    /// Puts the warehouse back to the default, clears the item and location pickers and unticks
    /// select-all, then runs a new search.
    /// </summary>
    protected override async Task ClearFilter()
    {
        SearchItemViewModel.Clear();
        _selectedWarehouse = _defaultWarehouse;
        RaisePropertyChanged(() => SelectedWarehouse);
        _selectedLocation = null;
        RaisePropertyChanged(() => SelectedLocation);
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        await Search(true);
    }

    /// <summary>
    /// The edit screen reads the item ID from ViewParams["Id"], so it is set before navigating.
    /// </summary>
    protected override void ShowEditDialog()
    {
        if (SelectedModel == null)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_itemMustBeSelected);
            return;
        }

        ViewParams["Id"] = SelectedModel.Model.Id;

        _navigationExplorer.ShowItemEdit();
    }

    /// <summary>
    /// Registers six columns, all mapped with true, under the settings key
    /// "ItemLocationSearchList". The keys of the visible ones are later sent with the Excel export.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        List<ColumnSelectorItemViewModel> columns = new List<ColumnSelectorItemViewModel>();

        ColumnSelectorItemViewModel column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Name", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Description", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Store", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Location", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Location Qty", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Default Location", true);
        columns.Add(column);


        return await ColumnSelector.Init(columns, "ItemLocationSearchList");
    }

    private async Task ExportExcel()
    {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.DefaultExt = ".xlsx";
        dialog.Filter = "Excel 2007 (.xlsx)|*.xlsx";

        bool? dialogResult = dialog.ShowDialog();
        // ShowDialog returns a nullable bool. Only an explicit false stops the export here.
        if (dialogResult == false)
            return;


        // The target file is opened before the export is requested. It is disposed when the method
        // ends.
        await using var fs = (FileStream)await dialog.OpenFileAsync();
        // Uses Filter as it stands. ApplySearchParams is not called here, so picker changes take
        // effect only once they have been applied by a search.
        ItemLocationSearchFilter filter = Filter;
        // Only columns the user left visible are exported, passed by their column keys.
        var visibleColumnsKeys = ColumnSelector.Columns
            .Where(x => x.ShowVisibility == Visibility.Visible)
            .Select(x => x.ColumnKey);
        var stream = await _itemService.ExportExcel(filter, visibleColumnsKeys);

        // The workbook stream from the service gets its column widths formatted, is written to the
        // chosen file, and the file is then opened.
        ExcelHelper excelHelper = new ExcelHelper();
        excelHelper.SetStream(stream);
        await excelHelper.FormatColumnWidthAndSaveToFileStreamAsync(fs);
        FileHelperEx.OpenFile(dialog.FileName);
    }

    /// <summary>
    /// Loads one page of locations for the picker, limited to the selected warehouse. For example,
    /// Skip 0 replaces the list, while Skip 20 appends after the first 20. It returns false once a
    /// page comes back empty.
    /// </summary>
    private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
    {
        var locationFilter = new InventoryLocationFilter
        {
            WarehouseId = SelectedWarehouse?.Id,
            Name = filter.Search,
            Skip =filter.Skip,
            Take = filter.Take
        };
        var locations = await _inventoryLocationService.Search(locationFilter);
        // Materializes the result once, so the collection update and the Any check do not
        // enumerate it twice.
        var locationsArray = locations as InventoryLocationListDto[] ?? locations.ToArray();
        if (filter.Skip == 0)
        {
            Locations = new ObservableRangeCollection<InventoryLocationListDto>(locationsArray);
        }
        else
        {
            // Appending needs a collection already created by an earlier Skip 0 call.
            Locations.AddRange(locationsArray);
        }

        return locationsArray.Any();
    }

    /// <summary>
    /// Same paging scheme as LoadLocationItemsByName, but searches warehouses by name with no
    /// location or warehouse restriction.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var warehouses = await _warehouseService.Search(filter.GetNameFilter());
        var warehousesAsArray = warehouses as WarehouseDto[] ?? warehouses.ToArray();
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehousesAsArray);
        }
        else
        {
            Warehouses.AddRange(warehousesAsArray);
        }

        return warehousesAsArray.Any();
    }

    private bool CanAction()
    {
        return Items.Any(x => x.Selected);
    }

    private async Task InventoryAdjustmentAsync()
    {
        // The busy indicator stays on until every group has been navigated to.
        Wait(true);

        // Groups selected rows by their own warehouse, not by the warehouse filter. For example,
        // rows in warehouses A, A and B open two adjustment screens, one with two items and one
        // with one.
        var groups = Items
            .Where(x => x.Selected)
            .GroupBy(x => x.WarehouseId)
            .ToList();

        foreach (var batches in groups)
        {

            // Rows missing an item ID or a location ID are dropped from the item list, but their
            // group still opens a screen, possibly with no items.
            var model = new InitInventoryAdjustmentModel
            {
                WarehouseId = batches.Key,
                Items = batches
                    .Where(x => x.Model.Id.HasValue && x.LocationId.HasValue)
                    .Select(x => new InitInventoryAdjustmentItemModel()
                    {
                        ItemId = x.Model.Id!.Value,
                        LocationId = x.LocationId!.Value,
                    })
                    .ToList()
            };

            // A null Id together with InputParameter passes the prepared model to the adjustment
            // screen.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = model;
            _navigationExplorer.ShowInventoryAdjustment();
            // Waits 500 ms before the next group overwrites the same ViewParams keys and navigates
            // again.
            await Task.Delay(500);
        }

        Wait(false);
    }

    /// <summary>
    /// Sends the selected item and location pairs to the movement screen. Unlike the adjustment, it
    /// reads LocationId from the row's DTO, and the warehouse comes from the selected warehouse
    /// filter, not from the rows.
    /// </summary>
    private void MoveItem()
    {
        // Rows need both an item ID and a location ID. Selected rows lacking either are skipped.
        var itemLocations = Items.Where(x =>
        {
            if (x.Selected)
            {
                return x.Model.Id.HasValue && x.Model.LocationId.HasValue;
            }
            return false;
        }).Select(x => new ItemLocationPairDto(x.Model.Id!.Value, x.Model.LocationId!.Value)).ToList();

        ViewParams["ItemLocations"] = itemLocations;
        ViewParams["WarehouseId"] = SelectedWarehouse?.Id;
        _navigationExplorer.ShowLocationMovements();
    }
}
