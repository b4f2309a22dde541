/*
 * Abstract base for one editable row of a production request made from markers. It wraps a
 * ProductionMarkeredRequestModel, lets the user search item-set items page by page and pick one,
 * and tracks quantity, selection and inventory availability. Picking an item through SetItem sets
 * the quantity to 1 when it is empty and switches on validation the first time the row stops being
 * empty. For a marker wizard parent that shows related items, SetItem also loads the related items
 * and keeps the cheapest one per related item. Selection changes are reported to the parent panel,
 * which is held by weak reference.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.ItemSetItem;
using OMS.Models.Shared.ProductionRequest;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base
{
    public abstract class CreateProductionMarkeredRequestViewModelBase
        : EditViewModel<ProductionMarkeredRequestModel>, IBaseSelectableListItemModel, IIdModel
    {
        private WeakReferenceEx<ICreateProductionMarkeredRequestPanelViewModelBase> _parentViewModel;
        private bool _selected;
        private ObservableRangeCollection<ItemSetItemDto> _items;
        private List<ItemRelatedItemDisplayDto> _relatedItems;
        private List<ItemRelatedItemDisplayDto> _selectedRelatedItems;
        /// <summary>
        /// Starts true; while true, both rules on Qty are disabled, so a blank row shows no errors
        /// until an item is picked.
        /// </summary>
        private bool _isEmptyItem = true;

        protected CreateProductionMarkeredRequestViewModelBase(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, ItemService itemService) : base(validationManager,
            viewParams, navigationManager, messenger)
        {
            ItemService = itemService;
        }

        protected ItemService ItemService { get; }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemSetsCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemSetsCommand,
                    SearchItemSets);
            }
        }

        public ICreateProductionMarkeredRequestPanelViewModelBase ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ICreateProductionMarkeredRequestPanelViewModelBase>(value); }
        }

        /// <summary>
        /// Setting Selected notifies the parent, while SetSelection alone does not, so the parent
        /// can change selection without being called back.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        public bool IsEmptyItem
        {
            get => _isEmptyItem;
            set
            {
                _isEmptyItem = value;
                RaisePropertyChanged(() => IsEmptyItem);
            }
        }

        public ItemSetItemDto SelectedItem
        {
            get => Model.Item;
            // The setter starts SetItem without awaiting it, so related items may arrive after the
            // setter returns.
            set => SetItem(value).Forget();
        }

        public ObservableRangeCollection<ItemSetItemDto> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Qty is required and must be at least 0.001, e.g. 0.0005 fails; both rules are skipped
        /// while IsEmptyItem is true.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(IsEmptyItem))]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(IsEmptyItem))]
        public virtual decimal? Qty
        {
            get => Model.Qty;
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        public List<ItemRelatedItemDisplayDto> RelatedItems
        {
            get => _relatedItems;
            set
            {
                _relatedItems = value;
                RaisePropertyChanged(() => RelatedItems);
            }
        }

        public List<ItemRelatedItemDisplayDto> SelectedRelatedItems => _selectedRelatedItems;

        public bool IsDisabled { get; set; }

        public DimensionGroupModel OtherDimensionsGroup { get; set; }

        public decimal? SplitQty => Model.SplitQty;

        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }

        public IList<ProductionRequestInventoryAvailabilityBillOfMaterialInfo> InventoryAvailabilityItems { get; set; }

        public bool InventoryAvailable { get; set; }

        public void SetInventoryAvailabilityInfo(IList<ProductionRequestInventoryAvailabilityBillOfMaterialInfo> items)
        {
            InventoryAvailabilityItems = items;
            // True when every line has at least its quantity in stock; an empty list gives true.
            InventoryAvailable = items.All(x => x.QtyInStock >= x.Qty);
            // Needed because InventoryAvailabilityItems and InventoryAvailable are auto-properties
            // that raise no notification themselves.
            RaisePropertiesChanged();
        }

        private async Task<bool> SearchItemSets(SearchFilterModel filter)
        {
            var searchResult = await ItemService.SearchItemSetItems(NameFilter.GetFilter<ItemSetItemFilter>(filter.GetNameFilter()));
            // Skip 0 replaces the list with a first page; later pages are appended.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<ItemSetItemDto>(searchResult);
            }
            else
            {
                Items.AddRange(searchResult);
            }

            return searchResult.Any();
        }

        public virtual async Task SetItem(ItemSetItemDto value, bool setDefaultValue = true, bool isDisabled = false)
        {
            // The rest runs only when SetProperty reports that the item changed; picking the same
            // item again does nothing.
            if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
            {
                // An existing quantity is kept; only an empty one defaults to 1, and only when a
                // non-null item is set and setDefaultValue is true.
                if (setDefaultValue && value != null && !Qty.HasValue)
                {
                    Qty = 1;
                }

                // IsDisabled is an auto-property, so this assignment raises no change
                // notification.
                IsDisabled = isDisabled;

                // On the first item, validation is set up and enabled before IsEmptyItem is
                // cleared, so the rules on Qty start to apply from here.
                if (IsEmptyItem)
                {
                    InitValidationManager();
                    ValidationManager.Enabled = DefaultValidationMode;

                    IsEmptyItem = false;
                }

                // Related items are loaded only for an item with an Id whose parent is a marker
                // wizard with ShowRelatedItems on; in every other case the list is emptied.
                if (value?.Id != null && ParentViewModel is SaleOrderMarkerWizardPanelViewModel vm && vm.ShowRelatedItems)
                {
                    var relatedItems = await ItemService.GetRelatedItems(value.Id.Value);

                    // Another item may have been selected while this request was running.
                    if (!ReferenceEquals(Model.Item, value))
                    {
                        return;
                    }

                    // For each RelatedItemId keeps the row with the lowest ItemCost, e.g. rows
                    // costing 4 and 2 for the same related item leave the one costing 2.
                    var lowestCostItem = relatedItems.GroupBy(x => x.RelatedItemId)
                        .Select(@group => @group.MinBy(x => x.ItemCost)).ToList();
                    RelatedItems = lowestCostItem.ToList();
                }
                else
                {
                    RelatedItems = new List<ItemRelatedItemDisplayDto>();
                }
            }
        }

        /// <summary>
        /// Maps the IIdModel Id explicitly onto the view model's own Id.
        /// </summary>
        long? IIdModel.Id
        {
            get => Id;
            set => Id = value;
        }
    }
}
