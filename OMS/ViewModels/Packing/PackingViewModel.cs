/*
 * Base view model for a packing panel: it turns packing models into a flat list of line view
 * models that also form trees through parent links, and lets the user select, delete, unlink and
 * assign freight packings. SortItems, reached through Initialize, builds Items so that each root
 * is followed by its descendants depth-first, then wraps it in a filtered collection view. Delete
 * and Unlink change the tree and keep Items and the parents' child collections in step, and Delete
 * also recounts the parent chain. Freight packings are searched in pages into FreightPackings,
 * while items for assign come from the local Item-type lines. Subclasses supply model creation,
 * order item linking, pushing items back on close, the warehouse and the Can flags.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.ViewModels;
using NLog;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.Packing;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.FreightPacking;
using System;
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Navigation;

namespace OMS.ViewModels.Packing
{
    public abstract partial class PackingViewModel : DetailedPanelViewModel
    {
        /// <summary>
        /// Used only by SearchFreightPackings to query freight packings page by page.
        /// </summary>
        private readonly FreightPackingService _freightPackingService;

        /// <summary>
        /// Flat list in depth-first order: each root line, then its children, each child followed
        /// by its own descendants; the view and every lookup by Model run over this list.
        /// </summary>
        private IList<PackingItemViewModel> _items;
        private ObservableRangeCollection<FreightPackingDto> _freightPackings;
        private FreightPackingDto _selectedFreightPacking;
        private bool _isView;
        /// <summary>
        /// Rebuilt on every SortItems, so its setter raises a change notification for bindings.
        /// </summary>
        private ICollectionView _itemsView;
        private IList<IBaseOrderItemViewModel> _itemsForAssign;
        private IBaseOrderItemViewModel _itemForAssign;
        private int? _caseFrom;
        private int? _caseTo;

        public AsyncDelegateCommand<SearchFilterModel> SearchFreightPackingsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchFreightPackingsCommand, SearchFreightPackings);

        public DelegateCommand AddNewFreightPackingCommand => GetCommand<DelegateCommand, string>(() => AddNewFreightPackingCommand, AddNewFreightPacking);

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsForAssignCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsForAssignCommand, SearchItemsForAssign);

        public DelegateCommand CollapseAllCommand => GetCommand(() => CollapseAllCommand, CollapseAll);

        public DelegateCommand ExpandAllCommand => GetCommand(() => ExpandAllCommand, ExpandAll);

        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

        public DelegateCommand UnSelectAllCommand => GetCommand(() => UnSelectAllCommand, UnSelectAll);

        protected NavigationExplorer NavigationExplorer { get; }

        public bool IsView => _isView;

        public FreightPackingDto SelectedFreightPacking
        {
            get => _selectedFreightPacking;
            set => SetProperty(() => SelectedFreightPacking, ref _selectedFreightPacking, value);
        }
 
        public ObservableRangeCollection<FreightPackingDto> FreightPackings
        {
            get => _freightPackings;
            private set => _freightPackings = value;
        }

        public IList<IBaseOrderItemViewModel> ItemsForAssign
        {
            get => _itemsForAssign;
            private set => _itemsForAssign = value;
        }

        /// <summary>
        /// ItemForAssign, CaseFrom and CaseTo raise no change notification; any of them being
        /// non-null lets CanSave pass without a selected line.
        /// </summary>
        public IBaseOrderItemViewModel ItemForAssign { get => _itemForAssign; set => _itemForAssign = value; }

        public int? CaseFrom { get => _caseFrom; set => _caseFrom = value; }

        public int? CaseTo { get => _caseTo; set => _caseTo = value; }

        public IList<PackingItemViewModel> Items
        {
            get => _items;
            private set => _items = value;
        }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            private set
            {
                _itemsView = value;
                RaisePropertyChanged(() => ItemsView);
            }
        }

        public abstract bool CanCreateTask { get; }
        public abstract bool CanReset { get; }
        public abstract bool CanSplitItem { get; }

        public abstract long? WarehouseId { get; }

        protected PackingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, FreightPackingService freightPackingService, NavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _freightPackingService = freightPackingService;
            NavigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// DeleteRecursively first detaches the item from its parent's children, so the recount
        /// that follows no longer includes it; the item itself is removed from Items last.
        /// </summary>
        public async void Delete(PackingItemViewModel packingItemViewModel)
        {
            await DeleteRecursively(packingItemViewModel);
            UpdateParentFreightPacking(packingItemViewModel.ParentPackingItem);
            Items.Remove(packingItemViewModel);
        }

        /// <summary>
        /// Removes every descendant of the item from Items, deepest first, and detaches the item
        /// from its parent's children.
        /// </summary>
        private async Task DeleteRecursively(PackingItemViewModel packingItemViewModel)
        {
            // The children are copied with ToList because each recursive call detaches the child
            // from this collection through RemoveChild, which would otherwise change it during the
            // loop.
            if (packingItemViewModel.ChildrenCollection?.Count > 0)
            {
                foreach (var child in packingItemViewModel.ChildrenCollection.ToList())
                {
                    await DeleteRecursively(child);
                    Items.Remove(child);
                }
            }

            // The parent line is found by comparing each line's Model with ParentPackingItem; if
            // no line matches, nothing is detached.
            Items.FirstOrDefault(x => x.Model == packingItemViewModel.ParentPackingItem)?.RemoveChild(packingItemViewModel);
        }

        /// <summary>
        /// Recounts the cases of the given parent packing and of every packing above it.
        /// </summary>
        private void UpdateParentFreightPacking(PackingItemBase parentPackingItem)
        {
            // Climbs ParentPackingItem links until null, e.g. an item inside a box on a pallet
            // recounts the box and then the pallet.
            for (var packingItem = parentPackingItem; packingItem != null; packingItem = packingItem.ParentPackingItem)
            {
                Items.FirstOrDefault(x => x.Model == packingItem)?.CalculateChildrenCount();
            }
        }

        public void Unlink(PackingItemViewModel packingItemViewModel)
        {
            MoveItemToRoot(packingItemViewModel);
        }

        protected override void ClosePanel()
        {
            // Items are handed back to the owner before the base class closes the panel.
            PushItemsToParent();
            base.ClosePanel();
        }

        protected override void ClearDataInternal()
        {
            // Backing fields are reset directly and a single RaisePropertiesChanged call notifies
            // about all of them at once.
            Items?.Clear();

            _selectedFreightPacking = null;
            _itemForAssign = null;
            _caseFrom = null;
            _caseTo = null;

            RaisePropertiesChanged();
        }

        protected abstract PackingItemBase CreateModel(FreightPackingDto freightPacking);
        protected abstract void PushItemsToParent();

        /// <summary>
        /// Only the search text, ordering and paging are copied; subclasses can add more criteria
        /// by overriding.
        /// </summary>
        protected virtual FreightPackingFilter CreatePackingFilter(SearchFilterModel filter)
        {
            return new FreightPackingFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Skip = filter.Skip,
                Take = filter.Take
            };
        }

        protected virtual void AddNewFreightPacking(string name)
        {
            // The shared ViewParams carry the dialog input: Id is cleared and the typed name and
            // this panel's warehouse are passed in; the selection changes only when the dialog
            // returns a FreightPackingDto.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = new FreightPackingEditInputModel
            {
                Name = name,
                WarehouseId = WarehouseId
            };

            DialogResult dialogResult = NavigationExplorer.ShowFreightPackingEdit();

            if (dialogResult.HasOutputResult<FreightPackingDto>())
            {
                SelectedFreightPacking = dialogResult.GetOutputResult<FreightPackingDto>();
            }
        }

        protected abstract void SetOrderItemViewModel(PackingItemViewModel viewModel);

        /// <summary>
        /// Saving here only re-checks the current selection; nothing is awaited.
        /// </summary>
        protected override async Task Save()
        {
            CheckSelection();
        }

        protected override bool CanSave()
        {
            // Example: no line selected but CaseFrom = 1 still allows saving, provided a freight
            // packing is selected; with no packing selected nothing allows it.
            bool isFreightItemOrPackingLineSelected = Items?.Any(x => x.Selected) ?? false;
            bool isAssignItemAndCaseTaskSpecified = ItemForAssign is not null || CaseTo is not null || CaseFrom is not null;

            return (isFreightItemOrPackingLineSelected || isAssignItemAndCaseTaskSpecified) && SelectedFreightPacking is not null;
        }

        private void CheckSelection()
        {
            if (SelectedFreightPacking is null || Items is null)
            {
                return;
            }

            // Freight-type lines are skipped; a selected line that can no longer be selected is
            // deselected, and each visited line refreshes its command state and properties.
            foreach (PackingItemViewModel viewModel in Items
                .Where(x => x.Selected && x.FreightPacking.Type != FreightPackingType.Freight))
            {
                if (!viewModel.CanSelect)
                {
                    viewModel.SetSelected(false);
                }

                viewModel.RaiseCanExecuteChanged();
                viewModel.RaisePropertiesChanged();
            }
        }

        private async Task<bool> SearchFreightPackings(SearchFilterModel filter)
        {
            var freightPackings = await _freightPackingService.Search(CreatePackingFilter(filter));
            // Skip equal to zero marks the first page: the collection is replaced and announced,
            // while later pages are appended to the existing one.
            if (filter.Skip == default)
            {
                FreightPackings = new ObservableRangeCollection<FreightPackingDto>(freightPackings);
                RaisePropertyChanged(() => FreightPackings);
            }
            else
            {
                FreightPackings.AddRange(freightPackings);
            }

            // True when this page returned any packing.
            return freightPackings.Any();
        }

        private Task<bool> SearchItemsForAssign(SearchFilterModel filter)
        {
            // The whole list is built from local lines on the first page, so later page requests
            // just report true without changing it.
            if (filter.Skip != default)
            {
                return Task.FromResult(true);
            }

            // Only Item-type lines are used, one per order item name; DistinctBy keeps the first
            // line found for each name.
            IEnumerable<PackingItemViewModel> collection = Items
                .Where(x => x.FreightPacking.Type == FreightPackingType.Item)
                .DistinctBy(x => x.OrderItem.Name);

            ItemsForAssign = collection.Select(x => x.OrderItem).ToList();
            RaisePropertyChanged(() => ItemsForAssign);

            return Task.FromResult(ItemsForAssign.Any());
        }

        private void MoveItemToRoot(PackingItemViewModel packingItemViewModel)
        {
            // Looks for another root line of the same packing type for the same order item,
            // matched by OrderItemId when the candidate has one, otherwise by
            // OrderItemUniqueIdentifier.
            PackingItemViewModel parentItemViewModel = Items.FirstOrDefault(x =>
                !x.Equals(packingItemViewModel) &&
                x.FreightPacking.Type == packingItemViewModel.FreightPacking.Type &&
                ((x.Model.OrderItemId is not null && x.Model.OrderItemId == packingItemViewModel.Model.OrderItemId) ||
                 (x.Model.OrderItemId is null && x.Model.OrderItemUniqueIdentifier == packingItemViewModel.Model.OrderItemUniqueIdentifier)) &&
                x.ParentPackingItem == null);

            if (parentItemViewModel is not null)
            {
                // A line with children is dissolved: each child is moved under the matching root,
                // and the line itself is removed from Items.
                if (packingItemViewModel.ChildrenCollection?.Count > 0)
                {
                    foreach (var item in packingItemViewModel.ChildrenCollection.ToList())
                    {
                        packingItemViewModel.RemoveChild(item);
                        item.ParentPackingItem = parentItemViewModel.Model;
                        parentItemViewModel.AddChild(item);
                    }

                    Items.Remove(packingItemViewModel);
                }
                else
                {
                    // Example: Qty 10 with SplitQty 3 moves 3 to the matching root, leaves 7 here
                    // and clears the split; with no split, or a split equal to Qty, the whole
                    // quantity merges and the line is removed.
                    if (packingItemViewModel.SplitQty is not null && packingItemViewModel.SplitQty != 0 && packingItemViewModel.Qty != packingItemViewModel.SplitQty)
                    {
                        parentItemViewModel.Qty += packingItemViewModel.SplitQty;
                        packingItemViewModel.Qty -= packingItemViewModel.SplitQty;
                        packingItemViewModel.SplitQty = null;
                    }
                    else
                    {
                        parentItemViewModel.Qty += packingItemViewModel.Qty;
                        Items.Remove(packingItemViewModel);
                    }
                }
            }
            else
            {
                // With no matching root the line itself becomes a root by clearing its parent
                // link.
                packingItemViewModel.ParentPackingItem = null;
            }
        }

        protected async Task SortItems(IList<PackingItemBase> items)
        {
            var resultItems = new List<PackingItemViewModel>();
            // View models are built on a background task, and Items and ItemsView are assigned
            // only after it finishes.
            await Task.Run(() =>
            {
                // Only root models start a tree here; roots and, inside GetChildrenCollection,
                // children are ordered by FreightPacking.Type descending.
                foreach (var item in items
                    .Where(x => x.ParentPackingItem == null)
                    .OrderByDescending(x => x.FreightPacking.Type)
                    .ToList())
                {
                    PackingItemViewModel itemViewModel = DependencyLocatorBase.Resolve<PackingItemViewModel>();
                    itemViewModel.SetInfo(item, this);
                    resultItems.Add(itemViewModel);

                    // Returns all descendants of this root in depth-first order, so AddRange
                    // places them right after the root in Items.
                    var childrenItems = GetChildrenCollection(item, items);

                    if (childrenItems.Any())
                    {
                        itemViewModel.InitChildrenCollection(childrenItems);
                        resultItems.AddRange(childrenItems);
                    }

                    SetOrderItemViewModel(itemViewModel);
                    // Subclasses decide through IsItemVisible which lines the view filter hides as
                    // excluded.
                    itemViewModel.ExcludedFromFreight = !IsItemVisible(itemViewModel);
                }
            });

            Items = new List<PackingItemViewModel>(resultItems);

            // The default view of the new list is taken and its filter set each time the list is
            // rebuilt.
            ItemsView = CollectionViewSource.GetDefaultView(Items);
            ItemsView.Filter = new Predicate<object>(Filter);
        }

        /// <summary>
        /// Fills the panel with the given packing lines.
        /// </summary>
        protected Task Initialize(IEnumerable<PackingItemBase> items)
        {
            // The sequence is materialized once because SortItems scans the whole list for every
            // parent.
            return SortItems(items.ToList());
        }

        /// <summary>
        /// Base rule keeps every line; overrides can exclude lines from the view.
        /// </summary>
        protected virtual bool IsItemVisible(PackingItemViewModel vm) => true;

        /// <summary>
        /// A line shows only when it is a PackingItemViewModel with IsVisible set, is not a
        /// Freight-type line and is not excluded.
        /// </summary>
        private bool Filter(object obj) => obj is PackingItemViewModel { IsVisible: true } itemViewModel && itemViewModel.FreightPacking.Type != FreightPackingType.Freight && itemViewModel.ExcludedFromFreight == false;

        private IList<PackingItemViewModel> GetChildrenCollection(PackingItemBase item, IList<PackingItemBase> items)
        {
            var resultCollection = new List<PackingItemViewModel>();
            // Children are matched by the parent's UniqueIdentifier rather than by reference, so
            // parent and child models need not be the same instances.
            foreach (var childItem in items.Where(x => x.ParentPackingItem is not null && x.ParentPackingItem.UniqueIdentifier == item.UniqueIdentifier)
                .OrderByDescending(x => x.FreightPacking.Type)
                .ToList())
            {
                PackingItemViewModel vm = DependencyLocatorBase.Resolve<PackingItemViewModel>();
                vm.SetInfo(childItem, this);
                SetOrderItemViewModel(vm);
                resultCollection.Add(vm);

                // Recursion stops at Freight-type lines: their own descendants are not gathered or
                // added to Items.
                if (vm.FreightPacking.Type != FreightPackingType.Freight)
                {
                    var children = GetChildrenCollection(childItem, items);

                    if (children.Any())
                    {
                        vm.InitChildrenCollection(children);
                        resultCollection.AddRange(children);
                    }
                }
            }

            return resultCollection;
        }

        /// <summary>
        /// Sets ShowChildren on every line, leaves included, since Items is flat.
        /// </summary>
        private void ExpandAll()
        {
            foreach (var item in Items)
            {
                item.ShowChildren = true;
            }
        }

        private void CollapseAll()
        {
            foreach (var item in Items)
            {
                item.ShowChildren = false;
            }
        }

        /// <summary>
        /// After changing each line's selection, RaiseCanExecuteChanged lets commands re-query,
        /// since CanSave depends on whether any line is selected.
        /// </summary>
        private void SelectAll()
        {
            foreach (var viewModel in Items)
            {
                viewModel.SetSelected(true);
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Mirrors SelectAll: clears every line's selection and refreshes command state.
        /// </summary>
        private void UnSelectAll()
        {
            foreach (var viewModel in Items)
            {
                viewModel.SetSelected(false);
            }

            RaiseCanExecuteChanged();
        }
    }
}
