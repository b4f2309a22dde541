/*
 * Builds and edits the related-item rows for one item or for a batch of selected items, then saves
 * them. Map loads the existing links of a single item, fetching product details once per distinct
 * related id. InitData instead starts a batch with one blank row for every selected item and sets
 * AddOnly. Every row comes from the dependency container with this view model as its parent, so
 * row changes can update Save availability here and in the parent editor. Save passes the rows to
 * SaveAction when the owner set one, and otherwise sends them with ItemIds to the related-item
 * service.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.RelatedItem;
using OMS.Models.Shared.Item.ItemRelatedItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.RelatedItem;

public class RelatedItemsEditViewModel : DetailedPanelViewModel
{
    private readonly ItemService _itemService;
    private readonly ItemRelatedItemService _itemRelatedService;

    /// <summary>
    /// Number of blank rows that InitData and InitializeInternal create, so with 1 the panel opens
    /// with a single empty row.
    /// </summary>
    private const int DefaultDisplayedRowCount = 1;

    private ObservableCollection<RelatedItemsItemViewModel> _items;
    private ObservableCollection<ItemListModel> _selectedItems;
    /// <summary>
    /// Held through WeakReferenceEx, and the getter yields null while no parent has been set.
    /// </summary>
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;

    public RelatedItemsEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        ItemRelatedItemService itemRelatedService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _itemRelatedService = itemRelatedService;
    }

    public DelegateCommand AddRelatedItemCommand => GetCommand(() => AddRelatedItemCommand, AddRelatedItem);

    public DelegateCommand DeleteRelatedItemCommand => GetCommand<DelegateCommand, RelatedItemsItemViewModel>(() => DeleteRelatedItemCommand, DeleteRelatedItem);

    public ObservableCollection<RelatedItemsItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// A null Items gives false rather than true, because comparing a null count with 0 is false.
    /// </summary>
    public bool IsEmptyList => Items?.Count == 0;

    public long?[] ItemIds { get; private set; }

    /// <summary>
    /// When set by the owner, Save hands it the rows instead of saving them through the service.
    /// </summary>
    public System.Func<ObservableCollection<RelatedItemsItemViewModel>, Task> SaveAction { get; set; }

    public ObservableCollection<ItemListModel> SelectedItems
    {
        get => _selectedItems;
        private set
        {
            _selectedItems = value;
            RaisePropertyChanged(() => SelectedItems);
        }
    }

    public ItemEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
    }

    public bool AddOnly { get; private set; }


    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();

        // Forwarded so that the parent editor's commands are re-evaluated whenever this list
        // changes.
        ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
    }

    /// <summary>
    /// A null list is invalid, while an empty list counts as valid because All on no rows is true.
    /// </summary>
    public bool IsValid() => Items != null && Items.All(c => !c.HasErrors);

    public async Task Map(long? itemId, IList<ItemRelatedItemDto> relatedItems)
    {
        // Only rows with a related id are looked up, once each: ids 5, 5 and null give a single
        // request for [5].
        var ids = relatedItems.Where(x => x.RelatedItemId.HasValue).Select(x => x.RelatedItemId.Value).Distinct().ToList();
        IList<SellingItemModel> items;
        if (ids.Any())
        {
            items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel()
            {
                Ids = ids
            });
        }
        else
        {
            items = new List<SellingItemModel>();
        }

        // Rows are appended to any existing list rather than replacing it, and ItemIds becomes the
        // one edited item.
        Items = Items ?? new ObservableCollection<RelatedItemsItemViewModel>();
        ItemIds = [itemId];
        foreach (var relatedItem in relatedItems)
        {
            // A row whose related item was not returned by the service is mapped with a null item.
            var item = items.FirstOrDefault(x => x.Id == relatedItem.RelatedItemId);
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<RelatedItemsItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Map(item, relatedItem);
            await viewModel.Initialize();

            Items.Add(viewModel);
        }

        RaisePropertyChanged(() => IsEmptyList);
    }

    public void AddNewChildItems(IList<SellingItemModel> newItems)
    {
        foreach (var itemShortModel in newItems)
        {
            // Skips products that an existing row already links to, so adding the same product
            // twice makes one row.
            if (!Items.Any(x => x.Model.RelatedItemId == itemShortModel.Id))
            {
                var item = AddRelatedItemInternal();
                item.SelectedItem = itemShortModel;
                item.Description = itemShortModel.Description;
            }
        }
    }

    protected override async Task Save()
    {
        if (SaveAction != null)
        {
            await SaveAction(Items);
        }
        else
        {
            // Unlike GetModel and GetSingleModel, this sends every row, including rows with no
            // related item chosen.
            var model = Items.Select(x => x.Model).ToList();
            var data = new RelatedItemModel
            {
                RelatedItems = model,
            };

            await _itemRelatedService.SaveRelatedItems(ItemIds, data);
        }
    }

    public List<RelatedItemModel> GetModel()
    {
        var list = new List<RelatedItemModel>();
        // Produces one model per target item, each carrying the same filtered row list, so ItemIds
        // must be set.
        foreach (var itemId in ItemIds)
        {
            var data = new RelatedItemModel
            {
                ItemId = itemId,
                RelatedItems = Items.Where(x => x.Model.RelatedItemId != null).Select(x => x.Model).ToList()
            };

            list.Add(data);
        }


        return list;
    }

    public RelatedItemModel GetSingleModel()
    {
        var relatedItemModel = new RelatedItemModel
        {
            ItemId = ItemIds?.Single(),
            RelatedItems = Items.Where(x => x.Model.RelatedItemId != null).Select(x => x.Model).ToList(),
        };

        return relatedItemModel;
    }



    public void DeleteRelatedItem(RelatedItemsItemViewModel model)
    {
        Items.Remove(model);
        RaisePropertyChanged(() => IsEmptyList);
        RaiseCanExecuteChanged();
    }

    protected override Task InitData(object param)
    {
        // The parameter must be a sequence of ItemListModel, otherwise the cast throws.
        SelectedItems = new ObservableCollection<ItemListModel>((IEnumerable<ItemListModel>)param);
        ItemIds = SelectedItems.Select(x => x.Id).ToArray();
        Items = new ObservableCollection<RelatedItemsItemViewModel>();
        for (int i = 0; i < DefaultDisplayedRowCount; i++)
        {
            AddRelatedItem();
        }
        // Marks the batch mode that InitData opens, which Map never sets.
        AddOnly = true;
        return Task.CompletedTask;
    }

    protected override Task<bool> InitializeInternal()
    {
        Items = new ObservableCollection<RelatedItemsItemViewModel>();
        for (int i = 0; i < DefaultDisplayedRowCount; i++)
        {
            AddRelatedItem();
        }
        return base.InitializeInternal();
    }

    protected override bool CanSave()
    {
        if (base.CanSave() && Items != null)
        {
            // Save needs at least one row with a chosen item and no row with errors, so blank rows
            // may remain beside a filled one.
            return Items.Any(c => c.SelectedItem != null) && Items.All(c => !c.HasErrors);
        }
        return false;
    }

    protected override void ClearDataInternal()
    {
        ItemIds = null;
        Items = null;
        // A null property name tells bindings that every property has changed.
        RaisePropertyChanged((string)null);
    }

    protected override void ClosePanel()
    {
        base.ClosePanel();

        // Clearing follows the base close so that the next opening does not show the previous
        // rows.
        ClearData();
    }

    private void AddRelatedItem() => AddRelatedItemInternal();

    private RelatedItemsItemViewModel AddRelatedItemInternal()
    {
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<RelatedItemsItemViewModel>();
        viewModel.ParentViewModel = this;
        // Initialize is started without awaiting, so the row is added before it finishes, unlike
        // in Map.
        viewModel.Initialize();

        Items.Add(viewModel);
        // Refreshes Save availability here and in the parent editor after the list grows.
        RaiseCanExecuteChanged();

        RaisePropertyChanged(() => IsEmptyList);
        return viewModel;
    }
}
