/*
 * Lists cost-history rows for an item, 100 per page, narrowed by item, warehouse and unit of
 * measure ids that are copied into the filter before each search. Each DTO in a search result is
 * wrapped in a row view model resolved from the dependency container and linked back to this list.
 * After a load that replaces the rows, SelectAll is recomputed from them, and the parent, set from
 * outside, is asked to refresh command availability after every load. ClearFilter resets the item
 * and unit ids and the select-all flag, then searches again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.TransactionHistory;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.InventoryTransactionHistory.Cost {
  public class ItemTransactionCostHistoryListViewModel : ListViewModel<ItemTransactionCostHistoryListItemDto,
    ItemTransactionCostHistoryFilter, ItemTransactionCostHistoryListItemViewModel> {
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private bool _selectAll;

    public ItemTransactionCostHistoryListViewModel(ItemService itemService, NavigationManager navigationManager,
      Utils.Helpers.Messenger.Messenger messenger,
      ViewParams viewParams) : base(viewParams, itemService, navigationManager, messenger) {
    }

    public BaseViewModel ParentViewModel {
      get => _parentViewModel?.Target;
      set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    public bool SelectAll => _selectAll;

    public long? ItemId { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public override string NoItemsMessage => OMS.Resources.Dictionary.l_costHistoryNotFound;

    protected override long Take => 100;

    protected override IEnumerable<ItemTransactionCostHistoryListItemViewModel> MapSearchResultToItems(
      IEnumerable<ItemTransactionCostHistoryListItemDto> items) {
      // The projection is deferred, so row view models are resolved when the returned sequence is
      // enumerated.
      return items.Select(x => {
        var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemTransactionCostHistoryListItemViewModel>();
        // Initialize is started without awaiting, before the parent and model are assigned.
        itemViewModel.Initialize().Forget();
        itemViewModel.ParentViewModel = this;
        itemViewModel.Model = x;
        return itemViewModel;
      });
    }

    /// <summary>
    /// Runs after the base step so these ids overwrite whatever the base placed in the filter.
    /// </summary>
    protected override void ApplySearchParams() {
      base.ApplySearchParams();
      Filter.WarehouseId = WarehouseId;
      Filter.ItemId = ItemId;
      Filter.UnitOfMeasureId = UnitOfMeasureId;
    }

    protected override async Task ClearFilter() {
      // WarehouseId is left as it is; only the item and unit ids are reset.
      UnitOfMeasureId = null;
      ItemId = null;
      _selectAll = false;
      RaisePropertyChanged(nameof(SelectAll));
      await Search(true);
    }

    /// <summary>
    /// No column picker is built for this list; it reports success at once.
    /// </summary>
    protected override Task<bool> InitColumnPicker() {
      return Task.FromResult(true);
    }

    protected override void DestroyInternal() {
      ParentViewModel = null;
      base.DestroyInternal();
    }

    protected override async Task ActionAfterLoad(bool concat) {
      await base.ActionAfterLoad(concat);

      if (!concat) {
        // All returns true for an empty sequence, so the Count check keeps an empty list from
        // reading as all selected: 0 rows give false, 3 rows all selected give true, 3 rows with
        // one unselected give false.
        _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
        RaisePropertyChanged(() => SelectAll);
      }
      // Runs for appended pages too, so the parent can re-evaluate its commands whenever rows
      // change.
      ParentViewModel?.RaiseCanExecuteChanged();
    }
  }
}
