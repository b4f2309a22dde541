/*
 * Lets the user collapse groups of repeated count entries into one counted quantity per group,
 * then hands the result to the parent count-order edit view model. InitData builds one grouped row
 * per entry of Model.Items and shows the rows through the default collection view of the list,
 * filtered by SearchQuery. Apply reduces the ticked, unmerged rows to a single quantity (sum,
 * first or last) and marks them merged. Save sends only the merged rows to the parent, with or
 * without a save depending on the model's flags. Each row keeps its panel through WeakReferenceEx,
 * and the panel keeps the edit view model the same way.
 */
using MireDex.Client.Commands;
using MoreLinq;
using OMS.Domain.Models.InventoryCount;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using System.Collections.ObjectModel;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.InventoryCount.Edit.Panels
{
    /// <summary>
    /// One row of the merge grid, standing for one group of counted entries: item, location and
    /// pallet come from the group's first entry, and CountedList keeps every counted quantity of
    /// the group until Apply leaves exactly one.
    /// </summary>
    public class InventoryCountOrderMergeItemsGroupedItemsViewModel : NotificationObject, ISelectableItemViewModel
    {
        #region Private Fields

        /// <summary>
        /// The getter yields null until a parent is assigned, which is why Selected calls the
        /// parent with ?.
        /// </summary>
        private WeakReferenceEx<InventoryCountOrderMergeItemsPanelViewModel> _parentViewModel;

        private bool _selected;

        private bool _showChildren;

        private string _name;

        private string _description;

        private NameDto _location;

        private NameDto _pallet;

        private IList<decimal> _countedList;

        #endregion Private Fields

        #region Public Properties

        public InventoryCountOrderMergeItemsPanelViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<InventoryCountOrderMergeItemsPanelViewModel>(value); }
        }

        // Apply reads the ticked rows, so a tick re-checks the panel's commands.
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        public bool ShowChildren => _showChildren;

        #endregion Public Properties

        /// <summary>
        /// The selling item of the group's first entry, passed back unchanged in the save result.
        /// </summary>
        public SellingItemModel Item { get; set; }

        /// <summary>
        /// Set only by Apply. A merged row is skipped by later Apply runs even when ticked, and
        /// only merged rows reach the save result.
        /// </summary>
        public bool Merged { get; set; }

        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged(() => Name); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; RaisePropertyChanged(() => Description); }
        }

        public NameDto Location
        {
            get { return _location; }
            set { _location = value; RaisePropertyChanged(() => Location); }
        }

        public NameDto Pallet
        {
            get { return _pallet; }
            set { _pallet = value; RaisePropertyChanged(() => Pallet); }
        }

        /// <summary>
        /// Before a merge this holds one quantity per entry of the group, e.g. 3, 2, 5. After Apply
        /// it holds a single value, which Save reads with First().
        /// </summary>
        public IList<decimal> CountedList
        {
            get { return _countedList; }
            set { _countedList = value; RaisePropertyChanged(() => CountedList); }
        }

        /// <summary>
        /// Changes the tick without re-checking the panel's commands. RefreshView uses this to
        /// clear every row at once, and the interface setter routes here as well.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;

            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Selecting through the interface ends in SetSelection, so unlike the public Selected
        /// setter it does not notify the panel.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }

    /// <summary>
    /// Merge step of the count-order edit: it offers three ways to reduce a group of counts to one,
    /// applies the chosen way to ticked rows, and reports merged rows to the parent on Save or
    /// saves with no result on Skip.
    /// </summary>
    public class InventoryCountOrderMergeItemsPanelViewModel : DetailedPanelViewModel<InventoryCountOrderMergeItemsPanelModel>
    {
        #region Private Fields

        private WeakReferenceEx<InventoryCountOrderEditViewModel> _parentViewModel;

        private bool _selectAll;

        private bool _canSkip;

        private IList<InventoryCountOrderMergeItemsGroupedItemsViewModel> _items;

        private ICollectionView _itemsView;

        private string _searchQuery;

        private ObservableCollection<InventoryCountOrderMergeItemsAction> _actions;

        private InventoryCountOrderMergeItemsAction _selectedAction;

        #endregion Private Fields

        #region Constructors

        public InventoryCountOrderMergeItemsPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        { }

        #endregion Constructors

        #region Public Commands

        /// <summary>
        /// Enablement comes from CanApply. It is re-checked when a row is ticked through Selected
        /// and after each Apply.
        /// </summary>
        public DelegateCommand ApplyCommand => GetCommand(() => ApplyCommand, Apply, CanApply);

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand SkipCommand => GetCommand(() => SkipCommand, Skip);

        #endregion Public Commands

        #region Public Properties

        public InventoryCountOrderEditViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<InventoryCountOrderEditViewModel>(value); }
        }

        public bool SelectAll => _selectAll;

        public bool CanSkip
        {
            get { return _canSkip; }
            set { _canSkip = value; RaisePropertyChanged(() => CanSkip); }
        }

        public ICollectionView ItemsView
        {
            get { return _itemsView; }
            set { _itemsView = value; RaisePropertyChanged(() => ItemsView); }
        }

        public string SearchQuery
        {
            get { return _searchQuery; }
            // A new query filters the rows again, as the inventory adjustment's item query does.
            set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView(); }
        }

        public ObservableCollection<InventoryCountOrderMergeItemsAction> Actions
        {
            get { return _actions; }
            set { _actions = value; RaisePropertyChanged(() => Actions); }
        }

        public InventoryCountOrderMergeItemsAction SelectedAction { get => _selectedAction; set { _selectedAction = value; RaisePropertyChanged(() => SelectedAction); } }

        #endregion Public Properties

        /// <summary>
        /// InitModel has to run before InitItems, because InitItems reads Model.Items to build the
        /// rows.
        /// </summary>
        protected override void InitData(InventoryCountOrderMergeItemsPanelModel param)
        {
            InitModel(param);

            InitItems();

            // Skip is offered only when the panel was opened for a save-and-continue that needs a
            // save; Skip relies on the parent being able to save.
            CanSkip = Model.NeedSave && Model.IsSaveAndContinue;

            Actions = new ObservableCollection<InventoryCountOrderMergeItemsAction>(new InventoryCountOrderMergeItemsAction[]
            {
                InventoryCountOrderMergeItemsAction.SumQty, InventoryCountOrderMergeItemsAction.UseFirstRowQty, InventoryCountOrderMergeItemsAction.UseLastRowQty
            });
        }

        /// <summary>
        /// The fields are reset directly, so no change notifications fire here. The action goes
        /// back to SumQty, the first entry offered in Actions.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _itemsView = null;
            _selectedAction = InventoryCountOrderMergeItemsAction.SumQty;
            _searchQuery = null;
            _items = null;
        }

        /// <summary>
        /// Rows that were never merged are left out of the result, even when their group had a
        /// single entry. Counted takes the first entry of CountedList, which after Apply is the
        /// only entry.
        /// </summary>
        protected override async Task Save()
        {
            var mergeItemsResult = _items
                .Where(x => x.Merged)
                .Select(x => new InventoryCountOrderMergeItemsPanelResultModel
                {
                    Item = x.Item,
                    LocationId = x.Location.Id.Value,
                    PalletId = x.Pallet?.Id,
                    Counted = x.CountedList.First()
                })
                .ToList();

            // With NeedSave the parent applies the result and saves, using the model's continue
            // and approve flags. Otherwise the parent only applies the result, and base.Save
            // follows in both cases.
            if (Model.NeedSave)
            {
                await ParentViewModel.ApplyMergeResultWithSave(mergeItemsResult, Model.IsSaveAndContinue, Model.Approve);
            }
            else
            {
                ParentViewModel.ApplyMergeResult(mergeItemsResult);
            }

            await base.Save();
        }

        /// <summary>
        /// For a save that does not continue, every row must be down to one quantity, either merged
        /// or from a one-entry group. For example, a row with counts 3 and 5 blocks the save until
        /// it is merged.
        /// </summary>
        protected override bool CanSave()
        {
            if (Model == null || _items == null) return false;

            if (Model.NeedSave && !Model.IsSaveAndContinue)
            {
                return _items.All(x => x.CountedList.Count == 1);
            }

            return true;
        }

        /// <summary>
        /// The null merge result goes to the parent's save. The panel closes only after that
        /// awaited save returns.
        /// </summary>
        private async void Skip()
        {
            await ParentViewModel.ApplyMergeResultWithSave(null, Model.IsSaveAndContinue, Model.Approve);

            ClosePanel();
        }

        /// <summary>
        /// Unhandled errors disable the command outright. Otherwise it needs no errors and at least
        /// one ticked row that is not yet merged.
        /// </summary>
        private bool CanApply()
        {
            if (HasUnhandledErrors) return false;

            var canApply = _items != null && _items.Any(x => x.Selected && !x.Merged);

            return !HasErrors && canApply;
        }

        /// <summary>
        /// Rows already merged are excluded, so merging twice cannot shrink a quantity again. For
        /// CountedList 3, 2, 5: SumQty gives 10, UseFirstRowQty gives 3, UseLastRowQty gives 5,
        /// each stored as a one-element list.
        /// </summary>
        private void Apply()
        {
            var selectedItems = _items.Where(x => x.Selected && !x.Merged).ToArray();

            switch (SelectedAction)
            {
                case InventoryCountOrderMergeItemsAction.SumQty:

                    selectedItems.ForEach(item =>
                    {
                        item.Merged = true;
                        item.CountedList = new List<decimal> { item.CountedList.Sum() };
                    });

                    break;

                case InventoryCountOrderMergeItemsAction.UseFirstRowQty:

                    selectedItems.ForEach(item =>
                    {
                        item.Merged = true;
                        item.CountedList = new List<decimal> { item.CountedList.First() };
                    });

                    break;

                case InventoryCountOrderMergeItemsAction.UseLastRowQty:

                    selectedItems.ForEach(item =>
                    {
                        item.Merged = true;
                        item.CountedList = new List<decimal> { item.CountedList.Last() };
                    });

                    break;
            }

            // Newly merged rows no longer count toward CanApply, so the Apply button may need to
            // disable.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Going through the setter refreshes the view, so every row shows again and all ticks are
        /// cleared.
        /// </summary>
        private void ClearFilter()
        {
            SearchQuery = null;
        }

        #region Private Methods

        /// <summary>
        /// One row is built per entry of Model.Items. Each group must have at least one entry,
        /// since First() is read, and every CountedQty must have a value.
        /// </summary>
        private void InitItems()
        {
            _items = Model.Items.Select(keyValue => new InventoryCountOrderMergeItemsGroupedItemsViewModel
            {
                Item = keyValue.Value.First().Item,
                Name = keyValue.Value.First().Item.Name,
                Description = keyValue.Value.First().Item.Description,
                Location = keyValue.Value.First().Location,
                Pallet = keyValue.Value.First().Pallet,
                CountedList = keyValue.Value.Select(x => x.CountedQty.Value).ToList(),
                ParentViewModel = this
            }).ToList();

            // Filtering works on the default view of _items, so the view and Apply act on the same
            // row objects.
            ItemsView = CollectionViewSource.GetDefaultView(_items);

            ItemsView.Filter = FilterItems;
        }

        /// <summary>
        /// Blank or whitespace queries show every row. Otherwise the match is a case-insensitive
        /// substring of Name or Description, compared after ToUpper; e.g. "bolt" matches "Hex
        /// Bolt". Objects of other types are hidden.
        /// </summary>
        private bool FilterItems(object obj)
        {
            var item = obj as InventoryCountOrderMergeItemsGroupedItemsViewModel;

            if (item == null) return false;

            if (string.IsNullOrWhiteSpace(SearchQuery)) return true;

            return item.Name != null && item.Name.ToUpper().Contains(SearchQuery.ToUpper()) || (item.Description != null && item.Description.ToUpper().Contains(SearchQuery.ToUpper()));
        }

        /// <summary>
        /// All ticks are cleared before the view refreshes, so after a new query Apply cannot act
        /// on rows the filter now hides.
        /// </summary>
        private void RefreshView()
        {
            _items.ForEach(x => x.SetSelection(false));

            ItemsView.Refresh();
        }

        #endregion Private Methods
    }
}
