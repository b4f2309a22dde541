/*
 * Drives the panel where counted order lines are given quantities to move from the item's other
 * locations, and hands the chosen moves back to the edit screen. InitData stores the panel model
 * and starts loading rows without waiting. Source locations come from the model when NeedSave is
 * set, and otherwise from the server for the parent's warehouse. Each row is built with the line's
 * positive count difference as its quantity to move, and lines with no possible source are left
 * out. Save collects the ticked rows and passes them to the parent, while Skip goes through the
 * parent's saving path with no moves and closes the panel.
 */
using OMS.Core.Providers;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain.Models.InventoryCount;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Navigation;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Windows.Data;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.InventoryCount.Edit.Panels;

public class InventoryCountOrderMoveItemsPanelViewModel : DetailedPanelViewModel<InventoryCountOrderMoveItemsPanelModel>
{
    private readonly InventoryCountService _inventoryCountService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Held through WeakReferenceEx; ParentViewModel returns null until a parent is assigned.
    /// </summary>
    private WeakReferenceEx<InventoryCountOrderEditViewModel> _parentViewModel;
    /// <summary>
    /// Null before loading finishes and after ClearDataInternal; CanSave treats that as nothing
    /// selected.
    /// </summary>
    private IList<InventoryCountOrderMoveItemsItemViewModel> _items;
    private bool _selectAll;
    private ICollectionView _itemsView;
    private string _searchQuery;
    private bool _hasDuplicates;

    // Commands
    public DelegateCommand ClearFilterCommand { get { return GetCommand(() => ClearFilterCommand, ClearFilter); } }
    public SimpleAsyncDelegateCommand SkipCommand { get { return GetAsyncCommand(() => SkipCommand, Skip); } }
    public DelegateCommand OpenSaleOrderCommand { get { return GetCommand<long?>(() => OpenSaleOrderCommand, OpenSaleOrder); } }

    public InventoryCountOrderEditViewModel ParentViewModel {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<InventoryCountOrderEditViewModel>(value); }
    }

    public bool SelectAll { get { return _selectAll; } }
    public ICollectionView ItemsView { get { return _itemsView; } set { _itemsView = value; RaisePropertyChanged(() => ItemsView); } }
    public string SearchQuery { get { return _searchQuery; } set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView(); } }
    public bool HasDuplicates { get { return _hasDuplicates; } set { _hasDuplicates = value; RaisePropertyChanged(() => HasDuplicates); } }

    public InventoryCountOrderMoveItemsPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        InventoryCountService inventoryCountService,
        NavigationExplorer navigationExplorer,
        CompanySettingsProvider companySettingsProvider
    ) : base(validationManager, viewParams, navigationManager, messenger) {
        _inventoryCountService = inventoryCountService;
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
    }

    protected override void InitData(InventoryCountOrderMoveItemsPanelModel param)
    {
        // InitModel must come first, since InitItems reads Model.
        InitModel(param);
        InitItems().Forget();
    }

    protected override void ClearDataInternal()
    {
        // Backing fields are cleared directly, so no change notification or RefreshView runs here.
        _itemsView = null;
        _searchQuery = null;
        _items = null;
    }

    /// <summary>
    /// Save is enabled only when at least one row is ticked and every ticked row is valid. For
    /// example, three ticked rows where one is a duplicate keep it disabled.
    /// </summary>
    protected override bool CanSave()
    {
        var selectedItems = _items?.Where(x => x.Selected).ToArray();
        var selectedItemsAny = selectedItems != null && selectedItems.Any();
        var selectedItemsValid = selectedItems != null && selectedItems.All(x => x.IsValid);

        return base.CanSave() && selectedItemsAny && selectedItemsValid;
    }

    protected override async Task Save()
    {
        var selectedItems = _items.Where(x => x.Selected);
        var result = new List<InventoryCountOrderMoveItemsPanelResultModel>();
        foreach (var item in selectedItems) {
            // Sources with a MoveQty of 0 or null are dropped. A ticked row with no remaining
            // source is still sent, with an empty list and its Counted value.
            var fromItems = item.GroupsFrom
                .SelectMany(x => x.ItemsFrom)
                .Where(x => x.MoveQty > 0);
            var greadAllModel = new InventoryCountOrderMoveItemsPanelResultModel()
            {
                ItemId = item.Model.Id,
                Counted = item.Counted,
                UniqueIdentifier = item.Model.UniqueIdentifier,
                IncludeMovingQtyToCounted = item.IncludeMovingQtyToCounted,
                MoveFromLocations = fromItems.Select(x => x.Model).ToList(),
            };
            result.Add(greadAllModel);
        }
        
        // Only the NeedSave path hands the save flags to the parent; the other path passes just
        // the result.
        if (Model.NeedSave) {
            await ParentViewModel.ApplyMoveResultWithSave(result, Model.IsSaveAndContinue, Model.Approve, Model.SkipClose);
        }
        else {
            ParentViewModel.ApplyMoveResult(result);
        }
        
        // The base save runs only after the parent has taken the result.
        await base.Save();
    }

    private void ClearFilter()
    {
        SearchQuery = null;
    }
    
    private async Task Skip()
    {
        // Sends no result at all and goes through the saving path regardless of NeedSave, then
        // closes the panel itself.
        await ParentViewModel.ApplyMoveResultWithSave(null,Model.IsSaveAndContinue, Model.Approve, Model.SkipClose);
        ClosePanel();
    }

    /// <summary>
    /// This runs fire-and-forget from InitData, so ItemsView stays null until it finishes.
    /// RefreshView, triggered by a search change, does nothing before then.
    /// </summary>
    private async Task InitItems()
    {
        var settings = await _companySettingsProvider.Get();
        // Distinct keeps the server request to one id per item even when several lines share an
        // item.
        var items = Model.Items.Select(x => x.Item.Id!.Value).Distinct();
        // With NeedSave the server is not queried and itemsFromServer stays null; the loop below
        // then reads only InitLocations.
        var itemsFromServer = Model.NeedSave ? null : await _inventoryCountService.GetByItemIds(items.ToList(), ParentViewModel.Warehouse.Id!.Value);
        var newItems = new List<InventoryCountOrderMoveItemsItemViewModel>();

        foreach (var item in Model.Items) {
            // Allocated sources are hidden only when the company setting is on and the counted
            // line sits in a standard location.
            var skipAllocated = settings.DontAutomaticallyAllocateFromStorageLocation && item.Location.LocationType == InventoryLocationType.Standart;
            // Server records become sources when they hold the same item but not this line's exact
            // location and pallet. For example, an item counted at location A without a pallet can
            // take from A on a pallet and from B, but not from A without a pallet.
            var initLocations = Model.NeedSave
                ? item.InitLocations
                : itemsFromServer
                    .Where(x =>
                        x.Item.Id == item.Item.Id
                        && !(x.Location.Id == item.Location.Id
                             && x.Pallet?.Id == item.Pallet?.Id)
                    )
                    .Select(x => new MoveFromLocationModel() {
                        Item = x.Item,
                        Location = x.Location,
                        Pallet = x.Pallet,
                        Qty = null,
                        SaleOrder = x.SaleOrder,
                    })
                    .ToList();
            
            // Lines with nothing to move from get no row, so they can never be ticked.
            if (initLocations.Count == 0) {
                continue;
            }
            
            var itemView = DependencyLocatorBase.Initialize<InventoryCountOrderMoveItemsItemViewModel>();
            itemView.Model = item;
            itemView.ParentViewModel = this;
            itemView.Counted = item.CountedQty;
            // A duplicate is another line with the same item, location and pallet but a different
            // UniqueIdentifier; such a row fails IsValid once ticked.
            itemView.DuplicationDetected = Model.Items
                .Any(x => x.Item?.Id == item.Item?.Id && x.Location.Id == item.Location.Id && x.UniqueIdentifier != item.UniqueIdentifier && x.Pallet?.Id == item.Pallet?.Id);
            itemView.Initialize().Forget();

            // Only a positive difference is moved: 5 moves 5, while -3 or null moves 0.
            var movingQty = Math.Max(0, item.DifferenceQty ?? 0);
            itemView.Init(initLocations, movingQty, skipAllocated);
            
            newItems.Add(itemView);
        }

        _items = new List<InventoryCountOrderMoveItemsItemViewModel>(newItems);

        // The filter is attached to the default view of _items, so searches apply only after
        // loading has finished.
        ItemsView = CollectionViewSource.GetDefaultView(_items);
        ItemsView.Filter = FilterItems;

        // Summarises the per-row duplicate flags for the panel as a whole.
        HasDuplicates = _items.Any(x => x.DuplicationDetected);
    }

    private bool FilterItems(object obj)
    {
        if (obj is not InventoryCountOrderMoveItemsItemViewModel vm) {
            return false;
        }

        // A blank or whitespace query shows every row.
        if (string.IsNullOrWhiteSpace(SearchQuery)) {
            return true;
        }

        // Matching is a case-insensitive substring test through ToUpper, on either name or
        // description; for example, "bolt" matches "Hex BOLT".
        return (vm.Name != null && vm.Name.ToUpper().Contains(SearchQuery.ToUpper())) || (vm.Description != null && vm.Description.ToUpper().Contains(SearchQuery.ToUpper()));
    }

    private void RefreshView()
    {
        // Every tick is cleared before refiltering, so a row hidden by the search cannot stay
        // ticked and be saved unseen.
        _items?.ForEach(x => x.Selected = false);
        ItemsView?.Refresh();
    }

    private void OpenSaleOrder(long? id)
    {
        // A null id is ignored and nothing is opened.
        if (id == null) {
            return;
        }

        ViewParams["Id"] = id;
        _navigationExplorer.ShowSaleOrder();
    }
}
