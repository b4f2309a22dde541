/*
 * Represents one substitute row: its Model is an ItemSubstitutedItemDto, and SelectedItem is the
 * selling item chosen for that row. Picking an item writes its id into the Model and asks the
 * parent panel to re-evaluate its commands. The search command loads selling items page by page
 * into Items, leaving out items already picked in any row. In add-only mode it also leaves out
 * items already substituted for the parent's ItemIds. Map fills the row from existing data without
 * going through the selection setter.
 */
using OMS.Models.Shared.Item.SubstitutedItem;
using OMS.Remote.Services.Item;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using System;

namespace OMS.ViewModels.Item.SubstitutedItem
{
    public class SubstitutedItemsItemViewModel : EditViewModel<OMS.Models.Shared.Item.SubstitutedItem.ItemSubstitutedItemDto>
    {
        private readonly ItemService _itemService;
        private readonly ItemSubstitutedItemService _itemSubstitutedService;

        #region fields

        private WeakReferenceEx<SubstitutedItemsEditViewModel> _parentViewModel;
        /// <summary>
        /// Candidates for the picker: a first page replaces this collection, and later pages are
        /// appended to it.
        /// </summary>
        private ObservableRangeCollection<SellingItemModel> _items;
        private SellingItemModel _selectedItem;

        #endregion

        public SubstitutedItemsItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, ViewParams viewParams, Messenger messenger, ItemSubstitutedItemService itemSubstitutedService, ItemService itemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemSubstitutedService = itemSubstitutedService;
            _itemService = itemService;
        }

        #region commands
        
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

        #endregion

        public SubstitutedItemsEditViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }

            set
            {
                _parentViewModel = new WeakReferenceEx<SubstitutedItemsEditViewModel>(value);
            }
        }
        
        public ObservableRangeCollection<SellingItemModel> Items => _items;
        public SellingItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The row stores the picked item, and the panel's Save re-checks its rows.
                if (SetProperty(() => SelectedItem, ref _selectedItem, value))
                {
                    // Clearing the selection sets SubstitutedItemId to null, which excludes this
                    // row from GetModel.
                    Model.SubstitutedItemId = value?.Id;
                    RaisePropertyChanged(() => IsItemNotSelected);
                    ParentViewModel?.RaiseCanExecuteChanged();
                }
            }
        }
        
        #region props

        /// <summary>
        /// These are read straight from Model and raise no change notifications of their own.
        /// </summary>
        public string Description => Model.Description;

        public decimal? Multiplier => Model.Multiplier;
        public string Note => Model.Note;

        

        public bool IsCrossApply => Model.IsCrossApply;
        public bool IsItemNotSelected => SelectedItem == null;
        #endregion

        /// <summary>
        /// This assigns the backing field, so the setter's id write-back and parent notification do
        /// not run. The dto's own SubstitutedItemId is kept as it is.
        /// </summary>
        public void Map(SellingItemModel itemModel, ItemSubstitutedItemDto substitutedItem)
        {
            _selectedItem = itemModel;
            Model = substitutedItem;
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            // Includes this row's own current pick. It requires the parent and reads Id.Value from
            // every selected item.
            var selectedIds = ParentViewModel.Items.Where(c => c.SelectedItem != null).Select(c => c.SelectedItem.Id.Value).ToList();

            IList<SellingItemModel> items;
            
            // In add-only mode, the service is asked which substitutes already exist for the
            // parent's non-null, distinct item ids, and those are excluded too.
            if (ParentViewModel.AddOnly && ParentViewModel.ItemIds != null)
            {
                var idsAll = ParentViewModel.ItemIds?.Where(x => x.HasValue).Select(x => x.Value).Distinct().ToList();
                var substitutedItems = (await _itemSubstitutedService.GetSubstitutedItemsByItemIds(idsAll))
                    .Where(x => x.SubstitutedItemId.HasValue).Select(c => c.SubstitutedItemId.Value).ToList();
                
                selectedIds.AddRange(substitutedItems);
            }
            
            // The excluded ids are sent as SkipIds and filtered out again locally below.
            items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                IncludeAssemblyItems = true,
                SkipIds = selectedIds
            });

            items = items.Where(c => !selectedIds.Contains(c.Id.Value)).ToList();

            // Skip 0 starts a new list and notifies the UI. For example, Skip 20 with Take 20
            // appends the second page instead.
            if (filter.Skip == 0)
            {
                _items = new ObservableRangeCollection<SellingItemModel>(items);
                RaisePropertyChanged(() => Items);
            }
            else
            {
                Items.AddRange(items);
            }
            
            // Returns whether the page still had any items after the local filtering.
            return items.Any();
        }
    }

}
