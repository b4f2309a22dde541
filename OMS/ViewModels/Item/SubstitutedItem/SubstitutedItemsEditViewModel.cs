/*
 * Edits a list of substitute rows for one or more items; each row is a
 * SubstitutedItemsItemViewModel resolved from the dependency container and linked back to this
 * panel. InitData opens the panel for a set of selected items, adds one blank row and switches
 * rows into add-only searching. Map instead loads the existing substitutions of a single item.
 * GetModel builds one save model per id in ItemIds, each sharing the same rows, and Save sends
 * them to the substituted-item service. Row selections call RaiseCanExecuteChanged, which also
 * forwards to the parent item editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.SubstitutedItem;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.SubstitutedItem
{
    public class SubstitutedItemsEditViewModel : DetailedPanelViewModel
    {
        /// <summary>
        /// Raised 200 ms after each AddSubstitutedItem call, including the blank rows added during
        /// initialization.
        /// </summary>
        public event EventHandler LastItemAdded;

        private readonly ItemService _itemService;
        private readonly ItemSubstitutedItemService _itemSubstitutedService;
        
        /// <summary>
        /// The number of blank rows that InitData and InitializeInternal add before the user edits
        /// anything.
        /// </summary>
        private const int DefaultDisplayedRowCount = 1;
        
        /// <summary>
        /// The parent is held through WeakReferenceEx and read via Target. The getter returns null
        /// when no parent was set, so every caller uses ?.
        /// </summary>
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
        private ObservableCollection<SubstitutedItemsItemViewModel> _items;
        private ObservableCollection<ItemListModel> _selectedItems;

        public SubstitutedItemsEditViewModel(IValidationManager validationManager,
                                             ViewParams viewParams,
                                             NavigationManager navigationManager,
                                             Messenger messenger,
                                             ItemService itemService,
                                             ItemSubstitutedItemService itemSubstitutedService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _itemSubstitutedService = itemSubstitutedService;
        }

        #region props
        public SimpleAsyncDelegateCommand AddSubstitutedItemCommand => GetAsyncCommand(() => AddSubstitutedItemCommand, AddSubstitutedItem);
        public DelegateCommand DeleteSubstitutedItemCommand => GetCommand<SubstitutedItemsItemViewModel>(() => DeleteSubstitutedItemCommand, DeleteSubstitutedItem);
        public ObservableCollection<SubstitutedItemsItemViewModel> Items => _items;
        public ObservableCollection<ItemListModel> SelectedItems => _selectedItems;

        /// <summary>
        /// This is false, not true, while Items is null (before initialization and after
        /// ClearData), because null == 0 is false.
        /// </summary>
        public bool IsEmptyList => Items?.Count == 0;

        /// <summary>
        /// Filled from the selected items in InitData, set to the one item id in Map, and cleared
        /// to null by ClearDataInternal.
        /// </summary>
        public long?[] ItemIds { get; private set; }

        public ItemEditViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }

            set
            {
                _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
            }
        }
        /// <summary>
        /// Only InitData sets this. Rows read it in search to also exclude items already
        /// substituted for ItemIds.
        /// </summary>
        public bool AddOnly { get; private set; }
        
        #endregion
        
        #region delegates
        
        public async Task AddSubstitutedItem()
        {
            // The parent link is set before Initialize so that the row can reach this panel while
            // it initializes and searches.
            var item = DependencyLocatorBase.DependencyContainer.Resolve<SubstitutedItemsItemViewModel>();
            item.ParentViewModel = this;
            await item.Initialize();
            Items.Add(item);
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IsEmptyList);

            await Task.Delay(200);
            
            LastItemAdded?.Invoke(this, EventArgs.Empty);
        }

        private void DeleteSubstitutedItem(SubstitutedItemsItemViewModel model)
        {
            Items.Remove(model);
            RaisePropertyChanged(() => IsEmptyList);
            RaiseCanExecuteChanged();
        }
        #endregion
        
        #region methods

        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
        }

        protected override async Task InitData(object param)
        {
            // The parameter must be an IEnumerable<ItemListModel>; any other type fails the cast.
            // The selected ids may contain nulls, which GetModel passes through as ItemId.
            _selectedItems = new ObservableCollection<ItemListModel>((IEnumerable<ItemListModel>)param);
            ItemIds = SelectedItems.Select(x => x.Id).ToArray();
                        
            _items = new ObservableCollection<SubstitutedItemsItemViewModel>();
            for (int i = 0; i < DefaultDisplayedRowCount; i++)
            {
                await AddSubstitutedItem();
            }
            
            // This is set after the blank rows are added, so LastItemAdded fires while AddOnly is
            // still false.
            AddOnly = true;
        }        
        
        protected override async Task<bool> InitializeInternal()
        {
            // Replaces any existing rows with fresh blank ones before the base initialization
            // runs.
            _items = new ObservableCollection<SubstitutedItemsItemViewModel>();
            for (int i = 0; i < DefaultDisplayedRowCount; i++)
            {
                await AddSubstitutedItem();
            }

            return await base.InitializeInternal();
        }
        
        /// <summary>
        /// Save is allowed only when the base allows it, at least one row has a selected item, and
        /// no row has errors. For example, one picked row plus one blank row without errors gives
        /// true.
        /// </summary>
        protected override bool CanSave()
        {
            if (base.CanSave() && Items != null)
            {
                if (Items.Any(x => x.SelectedItem != null))
                {
                    return Items.All(c => !c.HasErrors);
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike CanSave, this ignores selection. An empty list yields true, because All on no
        /// rows is true, and a null list yields false.
        /// </summary>
        public bool IsValid()
        {
            if (Items != null)
            {
                return Items.All(c => !c.HasErrors);
            }

            return false;
        }

        #endregion

        public async Task Map(long? itemId, IList<OMS.Models.Shared.Item.SubstitutedItem.ItemSubstitutedItemDto> substitutedItems)
        {
            // Keeps distinct non-null ids, so substitute ids 5, 5 and null become [5]. The service
            // call is skipped when none remain.
            var substitutedItemIds = substitutedItems
                .Where(x => x.SubstitutedItemId.HasValue)
                .Select(x => x.SubstitutedItemId.Value).Distinct().ToArray();
            
            IList<SellingItemModel> items;
            
            if (substitutedItemIds.Any())
            {
                items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel()
                {
                    Ids = substitutedItemIds
                });
            }
            else
            {
                items = new List<SellingItemModel>();
            }
            
            // Existing rows are kept and the mapped rows are appended after them.
            _items = Items ?? new ObservableCollection<SubstitutedItemsItemViewModel>();
            ItemIds = new[] { itemId };

            foreach (var substitutedItem in substitutedItems)
            {
                // This is null when the id is null or the service returned no match, so the row is
                // mapped without a selected item.
                var item = items.FirstOrDefault(x => x.Id == substitutedItem.SubstitutedItemId);
                var model = DependencyLocatorBase.DependencyContainer.Resolve<SubstitutedItemsItemViewModel>();
                model.ParentViewModel = this;
                model.Map(item, substitutedItem);
                await model.Initialize();

                Items.Add(model);
            }

            RaisePropertyChanged(() => IsEmptyList);
        }        
        
        /// <summary>
        /// Produces one model per ItemIds entry, each listing the same row models; rows without a
        /// substituted id are left out. For example, ItemIds [3, 7] with two picked rows gives two
        /// models, each with two substitutes. ItemIds must not be null here.
        /// </summary>
        public List<SubstitutedItemModel> GetModel()
        {
            List<SubstitutedItemModel> substitutedItems = new List<SubstitutedItemModel>();
            
            foreach (var itemId in ItemIds)
            {
                var substitutedItem = new SubstitutedItemModel()
                {
                    ItemId = itemId,
                    SubstitutedItems = Items.Where(x => x.Model.SubstitutedItemId.HasValue)
                        .Select(x => x.Model).ToList(),
                };
                
                substitutedItems.Add(substitutedItem);
            }

            return substitutedItems;
        }        
        
        /// <summary>
        /// Single throws unless ItemIds has exactly one entry. When ItemIds is null, ItemId becomes
        /// null instead.
        /// </summary>
        public SubstitutedItemModel GetSingleModel()
        {
            var substitutedItem = new SubstitutedItemModel()
            {
                ItemId = ItemIds?.Single(),
                SubstitutedItems = Items.Where(x => x.Model.SubstitutedItemId.HasValue)
                    .Select(x => x.Model).ToList(),
            };

            return substitutedItem;
        }
        
        protected override void ClearDataInternal()
        {
            ItemIds = null;
            _items = null;
            // Passing a null property name signals that every property changed, which refreshes
            // Items and IsEmptyList.
            RaisePropertyChanged((string)null);
        }

        protected override async Task Save()
        {
            // The substitutions are persisted before the base save runs; if the service call
            // throws, the base save is not reached.
            await _itemSubstitutedService.Save(GetModel());
            await base.Save();
        }

        protected override void ClosePanel()
        {
            // Clears the data after closing, so a reopened panel starts again from InitData,
            // InitializeInternal or Map.
            base.ClosePanel();
            ClearData();
        }
    }

}
