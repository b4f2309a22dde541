/*
 * Shows landed-cost documents linked to a source order as searchable groups and lets the user
 * unlink rows before saving. InitData receives the linked document models and groups them per
 * order item, or per order when a model has no order item. It wraps each group and each row in
 * child view models and exposes the groups through a filtered collection view. Changing
 * SearchQuery re-runs FilterItems on that view, UnlinkLandedCost drops ticked rows from their
 * groups, and Save writes the models of the rows still present to ViewParams["OutputParameter"].
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace OMS.ViewModels.LandedCost.DetailedPanels
{
    public partial class SourceOrderLandedCostLinkedDetailedPanelViewModel : DetailedPanelViewModel
    {
        private string _searchQuery;
        private ICollectionView _orderItemsView;
        private ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel> _groups;
        private bool _canSearch;

        #region Constructors

        #endregion

        public SourceOrderLandedCostLinkedDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {

        }

        #region Commands Implementation

        #endregion

        #region Commands

        /// <summary>
        /// Setting SearchQuery to null goes through its setter, so the view is refreshed and every
        /// group shows again.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () =>
        {
            SearchQuery = null;
        });

        public DelegateCommand UnlinkLandedCostCommand => GetCommand(() => UnlinkLandedCostCommand, UnlinkLandedCost, CanUnlink);
        #endregion

        #region Properties Implementation

        #endregion

        #region Properties

        public string SearchQuery
        {
            get { return _searchQuery; }
            set
            {
                _searchQuery = value;
                RaisePropertyChanged(() => SearchQuery);
                // The refresh is not awaited here, so the setter returns at once and the view
                // updates a moment later.
                RefreshView();
            }
        }

        private async void RefreshView()
        {
            // Waits 50 ms, then refreshes on the synchronization context that was current when the
            // call started, so the view is touched on the thread that set the query. Each change
            // schedules its own refresh, and earlier ones are not cancelled.
            // FromCurrentSynchronizationContext throws when the calling thread has no
            // synchronization context.
            await Task.Delay(50).ContinueWith(e => OrderItemsView.Refresh(), TaskScheduler.FromCurrentSynchronizationContext());
        }

        public ICollectionView OrderItemsView
        {
            get { return _orderItemsView; }
            set
            {
                _orderItemsView = value;
                RaisePropertyChanged(() => OrderItemsView);
            }
        }

        public ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel> Groups
        {
            get { return _groups; }
            set
            {
                _groups = value;
                RaisePropertyChanged(() => Groups);
            }
        }

        /// <summary>
        /// Set at the end of InitData, and true only when at least one linked model belongs to an
        /// order item.
        /// </summary>
        public bool CanSearch
        {
            get { return _canSearch; }
            set
            {
                _canSearch = value;
                RaisePropertyChanged(() => CanSearch);
            }
        }
        #endregion

        #region Events

        #endregion

        #region Event Handlers

        #endregion

        #region Methods Implementation
        #endregion

        #region Methods Overrides

        protected override async Task InitData(object param)
        {
            // param must be an IList of LandedCostOrderLinkedDocumentModel, or this cast throws.
            var models = (IList<LandedCostOrderLinkedDocumentModel>)param;

            var groups = new List<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel>();
            // Models that share OrderItemId, OrderItemType and OrderType form one group. For
            // example, two models with OrderItemId 5 and the same types, plus one model with no
            // OrderItemId, give two groups.
            var springPadsGroups = models
                .GroupBy(e => new
                {
                    e.OrderItemId,
                    e.OrderItemType,
                    e.OrderType,
                })
                .ToList();
            foreach (var group in springPadsGroups)
            {

                var groupViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel>();
                groupViewModel.ParentViewModel = this;
                // ParentViewModel is assigned before Initialize runs, and the name and rows are
                // filled in only after it completes.
                await groupViewModel.Initialize();
                var firstModel = group.FirstOrDefault();
                if (firstModel != null)
                {
                    // A group without an order item stands for the whole order, so it takes the
                    // order type and order number. Otherwise the group takes the item's type, name
                    // and description from its first model.
                    if (!group.Key.OrderItemId.HasValue)
                    {
                        groupViewModel.GroupType = group.Key.OrderType;
                        groupViewModel.Name = firstModel.OrderNumber;
                    }
                    else
                    {
                        groupViewModel.GroupType = group.Key.OrderItemType;
                        groupViewModel.Name = firstModel.OrderItemName;
                        groupViewModel.Description = firstModel.OrderItemIDescription;
                    }
                    var groupItemModels = group.ToList();
                    foreach (var groupItem in groupItemModels)
                    {
                        var groupItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SourceOrderLandedCostLinkedDetailedPanelGroupItemViewModel>();
                        groupItemViewModel.ParentViewModel = groupViewModel;
                        await groupItemViewModel.Initialize();
                        // The row's model is assigned only after the row has been initialized.
                        groupItemViewModel.Model = groupItem;
                        groupViewModel.Items.Add(groupItemViewModel);
                    }
                    groups.Add(groupViewModel);
                }
            }

            Groups = new ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel>(groups);

            CanSearch = models.Any(e => e.OrderItemId.HasValue);

            // GetDefaultView returns the default view for this Groups instance. The filter set on
            // the next line decides which groups the list shows.
            OrderItemsView = CollectionViewSource.GetDefaultView(Groups);
            OrderItemsView.Filter = FilterItems;
        }

        protected override void ClearDataInternal()
        {
            CanSearch = false;
            Groups = new ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupViewModel>();
        }
        protected override Task Save()
        {
            // Only rows still in a group are returned, so rows removed by UnlinkLandedCost are
            // left out of the output.
            ViewParams["OutputParameter"] = Groups.SelectMany(x => x.Items).Select(x => x.Model).ToList();

            return base.Save();
        }

        /// <summary>
        /// Keeps a group when the query appears, ignoring case, in its Name or its Description. For
        /// example, the query "bolt" and the Name "Anchor Bolt" are compared as "ANCHOR BOLT" and
        /// "BOLT", and they match. An empty or null query keeps everything. An object that is not a
        /// group view model leaves both flags true and is kept.
        /// </summary>
        public bool FilterItems(object obj)
        {
            if (string.IsNullOrEmpty(SearchQuery))
                return true;

            var matchName = true;
            var matchEstimated = true;

            var searchModel = obj as SourceOrderLandedCostLinkedDetailedPanelGroupViewModel;
            if (searchModel != null && !string.IsNullOrEmpty(SearchQuery))
            {
                if (string.IsNullOrEmpty(searchModel.Name) || !searchModel.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    matchName = false;
                if (string.IsNullOrEmpty(searchModel.Description) || !searchModel.Description.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    matchEstimated = false;
            }
            // A group whose Name and Description are both empty never matches a non-empty query.
            return matchName || matchEstimated;
        }

        /// <summary>
        /// Takes the selected rows out of their groups, so Save hands back only the rows left.
        /// </summary>
        private void UnlinkLandedCost()
        {
            foreach (var group in Groups)
            {
                // The ticked rows are copied into a list first, because removing from group.Items
                // while enumerating it would throw.
                var selectedItems = group.Items.Where(x => x.Selected).ToList();
                foreach (var item in selectedItems)
                {
                    group.Items.Remove(item);
                }
            }
        }

        /// <summary>
        /// Unlinking is allowed only when at least one row in any group is ticked. With null or
        /// empty Groups it is refused.
        /// </summary>
        private bool CanUnlink()
        {
            if (Groups == null || Groups.Count == 0)
            {
                return false;
            }

            var selectedItem = Groups.SelectMany(x => x.Items).Where(x => x.Selected).ToList();
            if (selectedItem.Count == 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region IDisposable

        #endregion
    }
}
