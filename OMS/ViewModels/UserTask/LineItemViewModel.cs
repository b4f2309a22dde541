/*
 * Backs one row of item selection inside a parent UserTaskEditViewModel. The row searches selling
 * items by name, including groups and assembly items, and it pages the results into Items. It also
 * removes itself from the parent through one of two commands. ParentViewModel must be assigned
 * before either remove command runs, because both use it without a null check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base;

namespace OMS.ViewModels.UserTask
{
    public class LineItemViewModel : EditViewModel
    {
        private readonly ItemService _itemService;

        private GroupSubItemNameModel _lineItem;
        private List<GroupSubItemNameModel> _availableItems;
        private ObservableRangeCollection<SellingItemModel> _items;
        private SellingItemModel _selectedItem;

        public LineItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            ItemService itemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(
            () => SearchItemsByNameCommand,
            SearchItemsByNameAsync);

        public DelegateCommand RemoveLineItemCommand => GetCommand(
            () => RemoveLineItemCommand,
            RemoveLineItem);

        public DelegateCommand RemoveItemCommand => GetCommand(
            () => RemoveItemCommand,
            RemoveItem);

        public UserTaskEditViewModel ParentViewModel { get; set; }

        public ObservableRangeCollection<SellingItemModel> Items => _items;

        /// <summary>
        /// These setters raise a change on every assignment, even when the value has not changed.
        /// </summary>
        public SellingItemModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(nameof(SelectedItem)); } }

        public bool LineItemMode { get; set; }

        public GroupSubItemNameModel LineItem { get => _lineItem; set { _lineItem = value; RaisePropertyChanged(nameof(LineItem)); } }

        public List<GroupSubItemNameModel> AvailableItems { get => _availableItems; set { _availableItems = value; RaisePropertyChanged(nameof(AvailableItems)); } }

        private void RemoveItem()
        {
            // Removes this row from the parent's Items collection. Nothing happens when that
            // collection is null.
            ParentViewModel.Items?.Remove(this);
        }

        private void RemoveLineItem()
        {
            // Removes this row from the parent's selected items. The parent then reloads its
            // available items, so the list of choices reflects the removal.
            ParentViewModel.SelectedItems.Remove(this);

            ParentViewModel.ReloadAvailableItems();
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            // Passes the search text and paging values straight into the item filter.
            var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                IncludeGroups = true,
                IncludeAssemblyItems = true
            });

            // Skip 0 starts a new search by replacing the collection and raising the change for
            // Items. Any other Skip appends the page to the existing results.
            if (filter.Skip == 0)
            {
                _items = new ObservableRangeCollection<SellingItemModel>(result);
                RaisePropertyChanged(() => Items);
            }
            else
            {
                Items.AddRange(result);
            }

            return result.Any();
        }
    }
}
