/*
 * Backs an item search-and-pick box. SearchItemsByNameCommand pages through ItemService, either
 * among SLT-linked items or by a general search, depending on SearchOnlyLinkedToSlt. A page with
 * Skip 0 replaces Items, and later pages are appended to it. Selecting an item starts an
 * un-awaited RefreshData on the parent list unless IsNotNeedRefresh is set. SetItemIdAsync loads
 * one item by id and selects it, which can also trigger that refresh, while Clear drops the
 * selection without a refresh.
 */
namespace OMS.ViewModels.Item
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.VisualStudio.Threading;
    using MireDex.Client.Commands;
    using MireDex.Client.ViewModels;
    using OMS.Domain.Models.Filter;
    using OMS.Models.Shared.Filter;
    using OMS.Models.Shared.Item.SellingItem;
    using OMS.Remote.Services.Item;
    using OMS.Resources;
    using OMS.Shared.Common;
    using OMS.Utils;
    using OMS.ViewModels.Core.Base.Interfaces;

    public class SearchItemViewModel : NotificationObject
    {
        private readonly ItemService _itemService;
        private ObservableRangeCollection<SellingItemModel> _items;
        private SellingItemModel _selectedItem;
        /// <summary>
        /// The parent is held through WeakReferenceEx, so the getter may yield null and the refresh
        /// below is then skipped.
        /// </summary>
        private WeakReferenceEx<IListViewModel> _parentViewModel;

        public SearchItemViewModel(ItemService itemService)
        {
            _itemService = itemService;
        }


        public ObservableRangeCollection<SellingItemModel> Items { get => _items; private set => SetProperty(ref _items, value); }

        /// <summary>
        /// A new pick reloads the parent list unless IsNotNeedRefresh is set.
        /// </summary>
        public SellingItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && !IsNotNeedRefresh)
                {
                    // The refresh runs only when SetProperty reports a change, so picking the same
                    // item again does not reload. Forget starts the task without awaiting it, so
                    // the setter returns at once.
                    ParentViewModel?.RefreshData().Forget();
                }
            }
        }

        public bool SearchOnlyLinkedToSlt { get; set; }

        public bool IsNotNeedRefresh { get; set; }

        public long? WarehouseId { get; set; }

        public bool SearchInactiveItem { get; set; }
        public bool SkipGroupItems { get; set; }

        public IListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
            GetAsyncCommand((() => SearchItemsByNameCommand),
            SearchItemsByNameAsync,
            null);

        public void Clear()
        {
            // Writing the field directly bypasses the setter, so clearing never triggers a parent
            // refresh.
            _selectedItem = null;

            RaisePropertyChanged(nameof(SelectedItem));
        }

        public async Task SetItemIdAsync(long? id)
        {
            // A null id does nothing and leaves the current selection in place.
            if (id.HasValue)
            {
                var item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel { Ids = new List<long> { id.Value } });

                SelectedItem = item;
            }
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var items = new List<SellingItemModel>();

            // This branch uses the filter's name filter and WarehouseId; SearchInactiveItem
            // affects only the other branch.
            if (SearchOnlyLinkedToSlt)
            {
                items = (await _itemService
                    .SearchItemsLinkedToSlt(filter.GetNameFilter(), !SkipGroupItems, true, WarehouseId, false)).ToList();
            }
            else
            {
                items = (await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
                {
                    IncludeGroups = !SkipGroupItems,
                    IncludeAssemblyItems = true,
                    ShowWithInactive = SearchInactiveItem
                })).ToList();
            }

            // With Take 50, the first call (Skip 0) creates a new list, and a call with Skip 50
            // appends to it.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }

            // Returns false when the page came back empty.
            return items.Any();
        }
    }
}
