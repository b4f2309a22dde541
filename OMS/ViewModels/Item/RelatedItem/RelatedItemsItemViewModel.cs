/*
 * One row of a related-items editor: it edits an ItemRelatedItemDto and lets the user search
 * sellable items to pick as the related item. Searches skip items already picked in sibling rows
 * and the parent editor's own item ids; in add-only mode they also skip items already related to
 * those ids. Picking a parent or group item loads its children or members and hands them to the
 * parent editor as new rows. The parent is held weakly and must be set before a search runs, since
 * the search reads it without a null check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.ItemRelatedItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.RelatedItem;

public class RelatedItemsItemViewModel : EditViewModel<ItemRelatedItemDto>
{
    private readonly ItemService _itemService;
    private readonly ItemRelatedItemService _itemRelatedService;
    private ObservableRangeCollection<SellingItemModel> _items;
    private SellingItemModel _selectedItem;
    /// <summary>
    /// Held as a weak reference, so Target reads null once the parent editor is collected.
    /// </summary>
    private WeakReferenceEx<RelatedItemsEditViewModel> _parentViewModel;

    public RelatedItemsItemViewModel
    (IValidationManager validationManager,
        NavigationManager navigationManager,
        ViewParams viewParams,
        Messenger messenger,
        ItemRelatedItemService itemRelatedService,
        ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemRelatedService = itemRelatedService;
        _itemService = itemService;
    }

    /// <summary>
    /// Paged search; the Skip and Take of the filter drive the paging, and the bool result tells
    /// whether more pages may exist.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public RelatedItemsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<RelatedItemsEditViewModel>(value);
    }

    public ObservableRangeCollection<SellingItemModel> Items
    {
        get => _items;
        private set => _items = value;
    }

    public SellingItemModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            // The row stores the picked item; a picked parent or group item brings its children or members in as rows of their own.
            if (SetProperty(() => SelectedItem, ref _selectedItem, value))
            {
                Model.RelatedItemId = value?.Id;
                if (value != null)
                {
                    LoadChilds(value);
                }
            }
        }
    }

    public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

    public string Note => Model.Note;

    public bool IsCrossApply => Model.IsCrossApply;

    /// <summary>
    /// Writes the backing field directly, bypassing the SelectedItem setter, so loading an existing
    /// row neither rewrites RelatedItemId nor pulls in child rows.
    /// </summary>
    public void Map(SellingItemModel itemModel, ItemRelatedItemDto relatedItem)
    {
        _selectedItem = itemModel;
        Model = relatedItem;
    }

    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // Ids picked in every row of the parent, this one included, so the search never offers an
        // item twice.
        var ids = ParentViewModel.Items.Where(c => c.SelectedItem != null).Select(c => c.SelectedItem.Id!.Value)
            .ToList();

        // In add-only mode, items already related to the parent's items are fetched and skipped as
        // well.
        if (ParentViewModel.AddOnly && ParentViewModel.ItemIds != null)
        {
            var itemIds = ParentViewModel.ItemIds?.Where(x => x.HasValue).Select(x => x.Value).Distinct()
                .ToList();
            var relatedItemIds = await _itemRelatedService.GetRelatedItemsByItemIds(itemIds);
            var parentIds = relatedItemIds.Where(x => x.RelatedItemId.HasValue).Select(c => c.RelatedItemId.Value)
                .ToList();
            ids.AddRange(parentIds);
        }

        // The parent's own item ids are skipped, so an item cannot be related to itself.
        ids.AddRange(ParentViewModel?.ItemIds?.Where(x => x.HasValue).Select(x => x.Value) ?? new List<long>());

        var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            IncludeGroups = true, IncludeAssemblyItems = true, SkipIds = ids
        });
        // Skip 0 starts a new search and replaces the list; for example Skip 20 with Take 20
        // appends the second page to the first.
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(result);
            RaisePropertyChanged(() => Items);
        }
        else
        {
            Items.AddRange(result);
        }

        // An empty page returns false, which ends further paging.
        return result.Any();
    }

    private async void LoadChilds(SellingItemModel value)
    {
        IList<SellingItemModel> childs = new List<SellingItemModel>();
        if (value.IsParent)
        {
            childs = await _itemService.LoadChildItems(value.Id!.Value);
        }
        else if (value.Type == ItemType.Group)
        {
            childs = await _itemService.LoadGroupSellingItems(groupId: value.Id!.Value, customerId: null, warehouseId: null);
        }

        // Items that are neither parent nor group keep the empty list and add nothing.
        if (!childs.Any())
        {
            return;
        }

        ParentViewModel.AddNewChildItems(childs);
    }
}
