/*
 * Edits one component line of an item group shown inside an ItemEditViewModel parent. Choosing an
 * item through SelectedItem copies its description, costs, unit and a quantity of one into the
 * model, sets a flag based on the parent's material mode, and asks the parent to recompute the
 * total material cost. Changing the unit converts the three costs through UnitOfMeasureManager
 * from the previous unit to the new one. Three paged searches fill the item picker, the unit
 * picker (limited to the item's unit set) and the list of default sibling lines. The parent must
 * be assigned before selecting an item or searching items or siblings, because those paths read it
 * without a null check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Models.Shared.Filter;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core.Managers;
using OMS.Domain.Base;
namespace OMS.ViewModels.Item;

public partial class ItemGroupItemViewModel : EditViewModel<ItemGroupItemDto>
{
    #region Arguments

    private readonly ItemService _itemService;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly NavigationExplorer _navigationExplorer;

    #endregion

    #region Members

    private ObservableRangeCollection<SellingItemModel> _availableItems;
    private UnitOfMeasureDto _selectedUnitOfMeasure;
    private ObservableRangeCollection<UnitOfMeasureDto> _unitsOfMeasure;
    /// <summary>
    /// Holds the last non-null unit, so that after the unit is cleared and then set again, costs
    /// are converted from the unit they were last expressed in.
    /// </summary>
    private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
    /// <summary>
    /// ParentViewModel reads the target through this wrapper and yields null until a parent is
    /// assigned.
    /// </summary>
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
    private IList<ItemGroupItemDto> _itemGroupItems;

    #endregion

    #region Constructor

    public ItemGroupItemViewModel(IValidationManager validationManager,
        ItemService itemService,
        ViewParams viewParams,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        UnitOfMeasureManager unitOfMeasureManager,
        NavigationManager navigationManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _unitOfMeasureManager = unitOfMeasureManager;
        _navigationExplorer = navigationExplorer;
    }

    #endregion

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchItemCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemCommand, SearchItem);

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasure);

    public DelegateCommand ShowItemQuickViewCommand => GetCommand<DelegateCommand>(() => ShowItemQuickViewCommand, ShowItemQuickView);

    public DelegateCommand AddNewItemCommand => GetCommand<DelegateCommand, string>(() => AddNewItemCommand, AddNewItem);

    /// <summary>
    /// Its results fill ItemGroupItems, which is the choice list for ItemGroupItem.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemGroupItemsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemGroupItemsCommand, SearchItemGroupItems);

    #endregion

    #region Properties

    public ItemEditViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }

        set
        {
            _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
        }
    }

    /// <summary>
    /// The parent uses this to count filled rows, and the sibling search uses it to skip blank
    /// rows.
    /// </summary>
    public bool IsEmptyItem
    {
        get { return SelectedItem == null; }
    }

    public SellingItemModel SelectedItem
    {
        get { return Model.Item; }
        set { SetItem(value); }
    }

    public ObservableRangeCollection<SellingItemModel> AvailableItems
    {
        get { return _availableItems; }
        set { SetProperty(() => AvailableItems, ref _availableItems, value); }
    }

    public string Description
    {
        get { return Model.Description; }
        set { SetProperty(() => Description, () => Model.Description, Model, value); }
    }

    public ItemType? Type
    {
        get { return Model?.Item?.Type; }
    }

    /// <summary>
    /// This is a plain auto-property with no change notification. SetItem and InitializeInternal
    /// set it whenever the item's unit is known.
    /// </summary>
    public bool CanUseUnitsOfMeasure { get; set; }

    /// <summary>
    /// Disables the required rule on SelectedUnitOfMeasure when the item has no unit.
    /// </summary>
    public bool NotNeedUnitOfMeasure
    {
        get { return !CanUseUnitsOfMeasure; }
    }

    public decimal? LastCost
    {
        get { return Model.LastCost; }
        set { SetProperty(() => LastCost, () => Model.LastCost, Model, value); }
    }

    public decimal AvgCost
    {
        get { return Model.AvgCost; }
        set { SetProperty(() => AvgCost, () => Model.AvgCost, Model, value); }
    }

    public decimal? ListCost
    {
        get { return Model.ListCost; }
        set { SetProperty(() => ListCost, () => Model.ListCost, Model, value); }
    }

    [RequiredRule(Order = 0)]
    [NotNegativeRule(Order = 1)]
    public decimal? Qty
    {
        get { return Model.Qty; }
        set { SetProperty(() => Qty, () => Model.Qty, Model, value); }
    }

    public bool Hide
    {
        get { return Model.Hide; }
        set { SetProperty(() => Hide, () => Model.Hide, Model, value); }
    }

    public bool Multiply
    {
        get { return Model.Multiply; }
        set { SetProperty(() => Multiply, () => Model.Multiply, Model, value); }
    }

    public bool PerItem
    {
        get { return Model.PerItem; }
        set { SetProperty(() => PerItem, () => Model.PerItem, Model, value); }
    }

    public bool CreateGroup
    {
        get { return Model.CreateGroup; }
        set { SetProperty(() => CreateGroup, () => Model.CreateGroup, Model, value); }
    }

    public bool Grouped
    {
        get { return Model.Grouped; }
        set { SetProperty(() => Grouped, () => Model.Grouped, Model, value); }
    }

    /// <summary>
    /// Costs are converted only when the assigned value differs from the current one. SetItem
    /// writes the backing field directly so that a new item's costs are not converted.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = "NotNeedUnitOfMeasure")]
    public UnitOfMeasureDto SelectedUnitOfMeasure
    {
        get { return _selectedUnitOfMeasure; }
        set
        {
            // This is captured before SetProperty overwrites the field, so the conversion knows
            // which unit the costs were in.
            var oldMeasure = _selectedUnitOfMeasure;
            if (SetProperty(() => SelectedUnitOfMeasure, ref _selectedUnitOfMeasure, value))
            {
                Model.UnitOfMeasure = value;
                UpdateItemCost(oldMeasure, value);
            }
        }
    }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitsOfMeasure
    {
        get { return _unitsOfMeasure; }
        set { SetProperty(() => UnitsOfMeasure, ref _unitsOfMeasure, value); }
    }

    public bool IsDefault
    {
        get { return Model.IsDefault; }
    }

    /// <summary>
    /// Example: if the parent has default BOMs and this line is not a default, this is true and
    /// ItemGroupItem becomes required. A default line, or a parent without default BOMs, gives
    /// false.
    /// </summary>
    public bool RequireGroupItem
    {
        get { return ParentViewModel?.HasDefaultBoms == true && !IsDefault; }
    }

    [RequiredRule(IsEnableValidationProperty = nameof(RequireGroupItem))]
    public ItemGroupItemDto ItemGroupItem
    {
        get { return Model.ItemGroupItem; }
        set { SetProperty(() => ItemGroupItem, () => Model.ItemGroupItem, Model, value); }
    }

    public IList<ItemGroupItemDto> ItemGroupItems
    {
        get { return _itemGroupItems; }
        set { SetProperty(() => ItemGroupItems, ref _itemGroupItems, value); }
    }

    public bool UseMarkerDimension
    {
        get { return Model.UseMarkerDimension; }
    }

    #endregion

    #region Private Methods


    private async Task<bool> SearchItem(SearchFilterModel filter)
    {
        // Item results are limited to the categories of the group. Categories without an id are
        // dropped.
        var groupCategoryIds = ParentViewModel.GetGroupCategories().Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var list = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.SellingItem,
            IncludeAssemblyItems = true,
            LoadAdditionalInfo = true,
            CategoryIds = groupCategoryIds,
            ForceLoadRawMaterials = true
        });

        // Skip 0 starts a new result list and later pages are appended. An empty page returns
        // false, which ends paging.
        if (filter.Skip == 0)
        {
            AvailableItems = new ObservableRangeCollection<SellingItemModel>(list);
        }
        else
        {
            AvailableItems.AddRange(list);
        }

        return list.Any();
    }

    private void SetItem(SellingItemModel item)
    {
        var qty = 1;

        // When the last, still blank row gets its first item, the parent is asked to create a new
        // group item.
        if (Model.Item == null)
        {
            var lastItemGroups = ParentViewModel.GroupItems.LastOrDefault();
            if (lastItemGroups == this)
            {
                ParentViewModel.CreateNewGroupItem();
            }
        }

        // The following steps run only when the item actually changed.
        if (SetProperty(() => SelectedItem, () => Model.Item, Model, item, false))
        {
            // The costs below are already in the new item's own unit, so its unit is taken without converting.
            SetProperty(() => SelectedUnitOfMeasure, ref _selectedUnitOfMeasure, Model.Item?.UnitOfMeasure);
            Model.UnitOfMeasure = _selectedUnitOfMeasure;
            Description = Model.Item?.Description;
            LastCost = Model.Item?.ItemCost;
            // AvgCost is not nullable, so an item without additional info gets 0.
            AvgCost = Model.Item?.AdditionalInfo?.AvgCost ?? 0;
            ListCost = Model.Item?.AdditionalInfo?.ListCost;
            Qty = qty;

            // Only the flag matching the parent's mode is set. Flags set earlier are not cleared,
            // and other modes set none.
            switch (ParentViewModel.MaterialMode)
            {
                case MaterialMode.LineItemQtyMultiplication:
                    Multiply = true;
                    break;
                case MaterialMode.CreateSeparateTaskGroupsPerQty:
                    PerItem = true;
                    break;
                case MaterialMode.SeparateGroupsForEachLineItem:
                    CreateGroup = true;
                    break;
                case MaterialMode.SeparateGroupsForSameQty:
                    Grouped = true;
                    break;
            }

            // Example: nine filled rows make this true, while eight keep it false.
            ParentViewModel.CanShowGroupInSeparateTab = ParentViewModel.GroupItems.Count(x => !x.IsEmptyItem) > 8;

            RecalculateTotal();
        }

        // This runs even when the item did not change. Because the field was already set above for
        // a changed item, the assignment mainly matters when that branch was skipped.
        CanUseUnitsOfMeasure = SelectedItem?.UnitOfMeasure != null;
        SelectedUnitOfMeasure = SelectedItem?.UnitOfMeasure;

        // clear references to this model from the group items
        foreach (var itemGroupItem in ParentViewModel.GroupItems)
        {
            // This row's item was just set or replaced, so any sibling that referenced this line
            // loses the reference. This happens even when the item is unchanged.
            if (itemGroupItem.ItemGroupItem == Model)
            {
                itemGroupItem.ItemGroupItem = null;
            }
        }
    }

    /// <summary>
    /// A new line (Id is null) takes the item's own unit, and a saved line restores its stored
    /// unit. Both go through the setter while the field is still null, so the cost conversion is
    /// called with a null old unit.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        CanUseUnitsOfMeasure = Model?.Item?.UnitOfMeasure != null;

        if (CanUseUnitsOfMeasure)
        {
            if (Model.Id == null)
            {
                SelectedUnitOfMeasure = Model.Item.UnitOfMeasure;
            }
            else if (Model.UnitOfMeasure != null)
            {
                SelectedUnitOfMeasure = Model.UnitOfMeasure;
            }
        }

        return await base.InitializeInternal();
    }

    /// <summary>
    /// Updates the parent's material total first, then re-evaluates the commands of the parent's
    /// own parent.
    /// </summary>
    private void RecalculateTotal()
    {
        ParentViewModel.UpdateTotalMaterialCost();
        ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
    }

    private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
    {
        // Units are restricted to the selected item's unit set. With no item, the set id passed is
        // null.
        var list = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
        {
            UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            UnitsOfMeasure = new ObservableRangeCollection<UnitOfMeasureDto>(list);
        }
        else
        {
            UnitsOfMeasure.AddRange(list);
        }

        return list.Any();
    }

    /// <summary>
    /// Example: costs are in kg, the unit is cleared (old kg is remembered), then set to lb. The
    /// old unit is null here, so kg is used. Because the method is async void, the setter returns
    /// before the converted costs are written.
    /// </summary>
    private async void UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
        if (oldMeasure != null)
        {
            _lastSelectedUnitOfMeasure = oldMeasure;
        }

        if (newMeasure != null)
        {
            if (oldMeasure == null)
            {
                oldMeasure = _lastSelectedUnitOfMeasure;
            }

            // Each cost is converted from its current value and written back through its property
            // setter, which keeps the model in sync.
            LastCost = await _unitOfMeasureManager.RecalculateItemCost(LastCost, oldMeasure, newMeasure);
            AvgCost = (await _unitOfMeasureManager.RecalculateItemCost(AvgCost, oldMeasure, newMeasure)).GetValueOrDefault();
            ListCost = await _unitOfMeasureManager.RecalculateItemCost(ListCost, oldMeasure, newMeasure);
        }
    }

    private void ShowItemQuickView()
    {
        ParentViewModel?.ShowItemQuickView(Model.ItemId);
    }

    /// <summary>
    /// Opens the add-new-item flow seeded with the given text. When an item comes back, it is
    /// assigned through SelectedItem so that it follows the same path as a picked item.
    /// AdditionalInfo is not copied, so AvgCost becomes 0 and ListCost becomes null.
    /// </summary>
    private async void AddNewItem(string value)
    {
        var item = await _navigationExplorer.NavigateToAddNewItem(new NameModelEx(value));

        if (item != null)
        {
            SelectedItem = new SellingItemModel
            {
                Id = item.Id,
                Code = item.Code,
                Name = item.Name,
                Description = item.Description,
                Type = item.Type,
                PriceCalculationType = item.PriceCalculationType,
                ItemCost = item.ItemCost,
                UnitOfMeasure = item.UnitOfMeasure,
            };
        }
    }

    /// <summary>
    /// All matches are returned at once, so any request for a later page returns false immediately.
    /// </summary>
    private Task<bool> SearchItemGroupItems(SearchFilterModel filter)
    {
        if (filter.Skip > 0)
        {
            return Task.FromResult(false);
        }

        // Only filled default lines qualify. The text match is a case-insensitive substring test,
        // so "bolt" matches "Hex BOLT", and an empty search matches every line.
        var items = ParentViewModel.GroupItems.Where(x => x.IsDefault
              && !x.IsEmptyItem
              && x.SelectedItem != null
              && (string.IsNullOrEmpty(filter.Search) || x.SelectedItem.DisplayName.ToUpperInvariant().Contains(filter.Search.ToUpperInvariant()))
              ).ToList();

        // The list exposes the sibling models, not their view models, because ItemGroupItem stores
        // a model.
        ItemGroupItems = items.Select(x => x.Model).ToList();

        return Task.FromResult(ItemGroupItems.Any());
    }

    #endregion
}
