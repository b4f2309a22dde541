/*
 * Drives a paged list of items with their stock per warehouse, filtered by type, name,
 * description, stock range and an active-state choice. The filter properties are copied into the
 * base Filter in ApplySearchParams before each search, and the results are converted row by row in
 * Map. Selection is restored from SelectedItems, and ActionAfterLoad adds a grid column for each
 * warehouse not yet shown. Messenger events refresh the list after items are created or deleted,
 * update the SKU setting and rename warehouse columns. The active-state choices are rebuilt
 * whenever the item type changes, and a low-safety-stock option is offered only for inventory or
 * assembly types.
 */
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Filters;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.View.Core.Controls;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using System.Collections.ObjectModel;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Domain.Base;
using OMS.Shared.Common.Extensions;
using OMS.View.Core;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualStudio.Threading;
using System.Windows.Data;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using System.Windows.Controls;

namespace OMS.ViewModels.Item.LocationsList;

/// <summary>
/// Class for representing view model for item locations list  
/// </summary>
public class ItemLocationsListViewModel : ListViewModel<ItemsLocationsListDto, ItemFilter, ItemsLocationsListModel>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private ItemType _selectedType;
    private string? _name;
    private bool _showAddButton;
    private string? _description;
    private decimal? _inStockFrom;
    private decimal? _inStockTo;
    private bool _onlyInStock;
    private IList<long?>? _selectedModels;
    private ObservableCollection<ItemListModel> _selectedItems = new();
    /// <summary>
    /// Extra active-state option whose value is the boxed bool true, which tells it apart from the
    /// ActiveState enum values in the same list.
    /// </summary>
    private readonly ValueSelector<bool> _lowSafetyStockSelector = new("Low Safety Stock", true);
    private bool _useSkuForItems;
    private bool _includeReserved;
    /// <summary>
    /// Base active-state options without the low-safety-stock entry; CheckActiveStatesByItemType
    /// copies this list each time it runs.
    /// </summary>
    private List<KeyValuePair<string, object?>>? _initialActiveStates;
    private KeyValuePair<string, object?> _selectedActiveState;

    /// <inheritdoc />
    public ItemLocationsListViewModel(ViewParams viewParams, ItemService itemService, NavigationExplorer navigationExplorer,
        NavigationManager navigationManager, MessageDialog messageDialog, Messenger messenger) : base(viewParams, itemService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        // Must be set before InitActiveStates, because building the active-state list reads
        // SelectedType.
        _selectedType = ItemType.Standard;
        WarehouseColumns = new();
        InitActiveStates();
    }

    /// <summary>
    /// Selected models
    /// </summary>
    public IList<long?>? SelectedModels
    {
        get => _selectedModels;
        set
        {
            _selectedModels = value;
            RaisePropertyChanged(nameof(SelectedModels), false, true);
        }
    }

    /// <summary>
    /// Name
    /// </summary>
    public string? Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged(nameof(Name), false, true);
        }
    }

    /// <summary>
    /// Description
    /// </summary>
    public string? Description
    {
        get => _description;
        set
        {
            _description = value;
            RaisePropertyChanged(nameof(Description), false, true);
        }
    }

    /// <summary>
    /// Type
    /// </summary>
    public ItemType SelectedType
    {
        get => _selectedType;
        set
        {
            // Rebuilds the active-state options after the change, which may also reset
            // SelectedActiveState when the new type does not allow the low-safety-stock option.
            _selectedType = value;
            RaisePropertyChanged(nameof(SelectedType), false, true);
            CheckActiveStatesByItemType();
        }
    }

    /// <summary>
    /// Show add button
    /// </summary>
    public bool ShowAddButton
    {
        get => _showAddButton;
        set
        {
            _showAddButton = value;
            RaisePropertyChanged(nameof(ShowAddButton), false, true);
        }
    }

    /// <summary>
    /// Selected items
    /// </summary>
    public ObservableCollection<ItemListModel> SelectedItems
    {
        get => _selectedItems;
        set
        {
            _selectedItems = value;
            RaisePropertyChanged(nameof(SelectedItems), false, true);
        }
    }

    /// <summary>
    /// Replaced as a whole list by CheckActiveStatesByItemType rather than changed in place.
    /// </summary>
    public List<KeyValuePair<string, object?>> ActiveStates { get; set; }

    public KeyValuePair<string, object?> SelectedActiveState
    {
        get => _selectedActiveState;
        set
        {
            _selectedActiveState = value;
            RaisePropertyChanged(nameof(SelectedActiveState), false, true);
        }
    }

    /// <summary>
    /// In stock from
    /// </summary>
    public decimal? InStockFrom
    {
        get => _inStockFrom;
        set
        {
            _inStockFrom = value;
            RaisePropertyChanged(nameof(InStockFrom), false, true);
        }
    }

    /// <summary>
    /// In stock to
    /// </summary>
    public decimal? InStockTo
    {
        get => _inStockTo;
        set
        {
            _inStockTo = value;
            RaisePropertyChanged(nameof(InStockTo), false, true);
        }
    }

    /// <summary>
    /// Only in stock
    /// </summary>
    public bool OnlyInStock
    {
        get => _onlyInStock;
        set
        {
            _onlyInStock = value;
            RaisePropertyChanged(nameof(OnlyInStock), false, true);
        }
    }

    public bool IncludeReserved
    {
        get => _includeReserved;
        set
        {
            _includeReserved = value;
            RaisePropertyChanged(nameof(IncludeReserved), false, true);
        }
    }

    /// <summary>
    /// Message for user when no items found
    /// </summary>
    public override string NoItemsMessage => Resources.Dictionary.l_itemsNotFound;

    /// <summary>
    /// Use SKU for items
    /// </summary>
    public bool UseSKUForItems
    {
        get => _useSkuForItems;
        set
        {
            _useSkuForItems = value;
            RaisePropertyChanged(nameof(UseSKUForItems), false, true);
        }
    }

    /// <summary>
    /// Take
    /// </summary>
    protected override long Take => 200;

    /// <summary>
    /// New model
    /// </summary>
    protected override Task NewModel()
    {
        // The edit view receives the chosen type, and a null Id marks the item as new.
        ViewParams["ItemType"] = SelectedType;
        ViewParams["Id"] = null;
        _navigationExplorer.ShowItemEdit();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Method for showing Edit Dialog for Models
    /// </summary>
    protected override void ShowEditDialog()
    {
        if (SelectedModel == null)
        {
            _messageDialog.Show(Resources.Dictionary.m_itemMustBeSelected);
            return;
        }

        // The same id is written under two keys before the edit view opens.
        ViewParams["Id"] = SelectedModel.Id;
        ViewParams["ItemId"] = SelectedModel.Id;
        _navigationExplorer.ShowItemEdit();
    }

    /// <summary>
    /// Method for refreshing the list
    /// </summary>
    protected void RefreshListAfterNewModel(ItemDto value)
    {
        // The new item itself is not used; the whole list is reloaded without waiting for the
        // task.
        RefreshData().Forget();
    }

    /// <summary>
    /// Warehouse columns
    /// </summary>
    public ObservableCollection<IdentityDataGridColumn> WarehouseColumns { get; private set; }

    /// <inheritdoc />
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        ShowAddButton = true;
        return true;
    }

    /// <inheritdoc />
    protected override void AttachEvents()
    {
        base.AttachEvents();
        // Creation and deletion messages reload the list, company settings update the SKU flag,
        // and saved warehouses rename matching columns.
        Messenger.Register<ItemDto>(EventMessageTypes.NEW, RefreshListAfterNewModel, this);
        Messenger.Register<long>(EventMessageTypes.DELETE, RefreshListAfterDelete, this);
        Messenger.Register<CompanySettingsDto>(EventMessageTypes.CompanySettingsLoaded, RefreshColumnPicker, this);
        Messenger.Register<WarehouseDto>(EventMessageTypes.NewWarehouseSaved, AddedWarehouse, this);
    }

    private void AddedWarehouse(WarehouseDto model)
    {
        // Only renames a column that already exists for that warehouse id; new columns are added
        // only in ActionAfterLoad.
        var column = WarehouseColumns.FirstOrDefault(c => c.Id == model.Id);
        if (column != null)
        {
            column.Header = model.Name;
        }
    }

    /// <inheritdoc />
    protected override void DestroyInternal()
    {
    }

    /// <inheritdoc/>
    protected override IEnumerable<ItemsLocationsListModel> MapSearchResultToItems(IEnumerable<ItemsLocationsListDto> items)
    {
        var models = items.Select(Map).ToList();
        foreach (var itemListModel in models)
        {
            // Matches by Id against SelectedItems, so rows chosen before a reload or page change
            // appear selected again.
            itemListModel.Selected = SelectedItems.FirstOrDefault(c => c.Id == itemListModel.Id) != null;
        }

        return models;
    }

    protected override Task ActionAfterLoad(bool concat)
    {
        // Every loaded row must carry a Warehouses list, because the column bindings below index
        // into it.
        if (Items.Any(f => f.Warehouses is null))
        {
            throw new InvalidOperationException("Item can`t be without Warehouses");
        }
        // Collects the warehouses of all loaded rows once each by Id, in the order they first
        // appear.
        var warehouseNames = Items.SelectMany(c => c.Warehouses).DistinctBy(c => c.Id)
            .Select(c => new NameModel
            {
                Id = c.Id,
                Name = c.Name
            }).ToArray();

        if (warehouseNames.Any())
        {
            for (int index = 0; index < warehouseNames.Count(); index++)
            {
                var warehouseName = warehouseNames[index];
                // A column is added only when no existing column with a non-blank header has this
                // warehouse Id, so loading more pages never duplicates a column and existing
                // columns are never removed.
                if (WarehouseColumns.Where(c => c.Header != null && !string.IsNullOrWhiteSpace(c.Header.ToString()))
                    .Select(c => new NameModel
                    {
                        Id = c.Id,
                        Name = c.Header.ToString()!
                    }).ToList()
                    .All(columnName => columnName.Id != warehouseName.Id))
                {
                    // The binding uses the position in the distinct list; for example the third
                    // distinct warehouse (index 2) shows Warehouses[2].AvailableInStock of each
                    // row.
                    var column = new IdentityDataGridColumn
                    {
                        Header = warehouseName.Name,
                        MinWidth = 100,
                        IsReadOnly = true,
                        Binding = new Binding($"Warehouses[{index}].AvailableInStock")
                        {
                            Mode = BindingMode.OneWay,
                            StringFormat = RoundConstants.QtyStringFormat
                        },
                        Foreground = new SolidColorBrush(Colors.Black),
                        ElementStyle = ResourceDictionaryResolver.GetStyleByKey<Style>("GridTextCell"),
                        Id = warehouseName.Id!.Value
                    };
                    WarehouseColumns.Add(column);
                }
            }
        }

        return Task.CompletedTask;

    }

    private void RefreshColumnPicker(CompanySettingsDto value)
    {
        UseSKUForItems = value.UseSKUForItems;
    }

    private void RefreshListAfterDelete(long id)
    {
        RefreshData().Forget();
    }

    private ItemsLocationsListModel Map(ItemsLocationsListDto contract)
    {
        // The numeric contract type is cast to ItemType, and the contract's Level becomes
        // NestedLevel.
        ItemsLocationsListModel model = new ItemsLocationsListModel
        {
            Id = contract.Id,
            ItemCost = contract.ItemCost,
            Name = contract.Name,
            Type = (ItemType)contract.Type,
            Department = contract.DepartmentName,
            InStock = contract.InStock,
            SafetyStock = contract.SafetyStock,
            AvailableInStock = contract.AvailableInStock,
            Description = contract.Description,
            UnitOfMeasureName = contract.UnitOfMeasureName,
            SKUNumber = contract.SKUNumber,
            IsInactive = contract.IsInactive,
            IsParent = contract.IsParent,
            ParentId = contract.ParentId,
            NestedLevel = contract.Level,
            RootId = contract.RootId,
            DisplayName = contract.DisplayName,
            WarehouseIds = contract.WarehouseIds,
            WarehouseNames = contract.WarehouseNames,
        };

        // Called only after every field has been copied from the contract.
        model.Parse();
        return model;
    }

    /// <inheritdoc/>
    protected override void InitFilterParams()
    {
        // Restores the filter from a passed ItemFilterModel by writing the backing fields directly
        // and raising each change; IncludeReserved and SelectedActiveState are not restored.
        if (ViewParams.Get<ItemFilterModel>("InputFilterParams") is { } itemFilter)
        {
            _selectedType = itemFilter.Type;
            RaisePropertyChanged(nameof(SelectedType), false, true);
            // Called explicitly because the SelectedType setter, which normally rebuilds the
            // options, is bypassed here.
            CheckActiveStatesByItemType();

            _name = itemFilter.Name;
            RaisePropertyChanged(nameof(Name), false, true);

            _description = itemFilter.Description;
            RaisePropertyChanged(nameof(Description), false, true);

            _inStockFrom = itemFilter.InStockFrom;
            RaisePropertyChanged(nameof(InStockFrom), false, true);

            _inStockTo = itemFilter.InStockTo;
            RaisePropertyChanged(nameof(InStockTo), false, true);

            _onlyInStock = itemFilter.OnlyInStock;
            RaisePropertyChanged(nameof(OnlyInStock), false, true);
        }
    }

    /// <inheritdoc/>
    protected override async Task ClearFilter()
    {
        // Resets the text, stock and reserved filters while keeping SelectedType and
        // SelectedActiveState, clears both selections, and then runs a new search.
        _name = null;
        this.RaisePropertyChanged(nameof(Name), false, true);

        _description = null;
        this.RaisePropertyChanged(nameof(Description), false, true);

        _inStockFrom = null;
        this.RaisePropertyChanged(nameof(InStockFrom), false, true);

        _inStockTo = null;
        this.RaisePropertyChanged(nameof(InStockTo), false, true);

        _onlyInStock = false;
        this.RaisePropertyChanged(nameof(OnlyInStock), false, true);

        _includeReserved = false;
        this.RaisePropertyChanged(nameof(IncludeReserved), false, true);

        SelectedModels = new List<long?>();
        SelectedItems = new();
        
        await Search(true);
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = Name;
        Filter.ItemTypes = new List<ItemType> { SelectedType };
        // A low-safety-stock choice holds a bool rather than an ActiveState, so the filter then
        // falls back to ThisAndInactive.
        Filter.ActiveState = SelectedActiveState.Value is ActiveState state ? state : ActiveState.ThisAndInactive;
        Filter.Description = Description;
        Filter.InStockFrom = InStockFrom;
        Filter.InStockTo = InStockTo;
        Filter.OnlyInStock = OnlyInStock;
        Filter.IncludeReserved = IncludeReserved;
        // True only when the selected option is the low-safety-stock entry, whose boxed true
        // equals the selector value.
        Filter.LowSafetyStock = Equals(SelectedActiveState.Value, _lowSafetyStockSelector.Value);
        // Always cleared, so no quantity threshold is sent with the search.
        Filter.SafetyStockQty = null;
    }

    private void InitActiveStates()
    {
        // The three standard choices, each labeled by the display name of its ActiveState value.
        _initialActiveStates =
        [
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.This), ActiveState.This),
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Inactive), ActiveState.Inactive),
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.ThisAndInactive), ActiveState.ThisAndInactive),
        ];
        CheckActiveStatesByItemType();
        // Starts on the first option, ActiveState.This, and sets the backing field so no change is
        // raised during construction.
        _selectedActiveState = ActiveStates.First();
    }

    private void CheckActiveStatesByItemType()
    {
        // Copies the base list so the low-safety-stock entry is never added to
        // _initialActiveStates itself.
        var states = _initialActiveStates.ToList();
        if (SelectedType.IsInventoryOrAssembly())
        {
            states.Add(new(_lowSafetyStockSelector.Name, _lowSafetyStockSelector.Value));
        }

        ActiveStates = states;
        RaisePropertyChanged(() => ActiveStates, false, true);

        // When the type no longer allows the low-safety-stock option while it is selected, the
        // selection is reset to the first option through the setter so the view is told.
        if (!SelectedType.IsInventoryOrAssembly() && Equals(_selectedActiveState.Value, _lowSafetyStockSelector.Value))
        {
            SelectedActiveState = ActiveStates.First();
        }
    }
}
