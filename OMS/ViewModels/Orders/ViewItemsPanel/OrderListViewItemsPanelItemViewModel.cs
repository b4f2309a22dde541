/*
 * Backs one row of an order-items reserve panel: wraps an OrderItemInfoForReserveDto held in
 * Model, exposes its fields and adds editable allocate, adjustment and reserve-PO quantities whose
 * sum is EnteredQty. UpdateAvailableActions turns EnteredQty versus Ordered, the order type and
 * the parent panel's settings into the list of ReserveItemAction choices and a preselected choice.
 * Two async commands page through locations and sale orders for pickers, replacing the list on the
 * first page and appending on later ones. The parent panel is held weakly and is read for
 * pick-order, back-order, storage-location and selection state, so it should be set before those
 * paths run. Validation attributes tie the location and action rules to the entered quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Utils;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using ReserveAction = OMS.Models.Shared.SaleOrder.ReserveInfo.ReserveItemAction;
using CoreResources = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Orders.ViewItemsPanel
{
    public partial class OrderListViewItemsPanelItemViewModel : ValidationViewModel,
        ISelectableItemViewModel
    {
        /// <summary>
        /// Used only by the two search methods below.
        /// </summary>
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly SaleOrderService _saleOrderService;

        private decimal _orderedSum;
        private decimal? _allocateQty;
        private decimal _allocatedSum;
        private decimal _reservedSum;
        private bool _selected;
        private decimal? _adjustmentQty;
        private decimal? _adjustmentCost;
        private decimal? _reservePoQty;
        private InventoryLocationDto _selectedLocation;
        private bool _isAdjustmentAvgCost;
        /// <summary>
        /// Weak reference so this row does not keep its panel alive; ParentViewModel reads null
        /// when it was never set or the target is gone.
        /// </summary>
        private WeakReferenceEx<OrderListViewItemsPanelViewModel> _parentViewModel;
        private ReserveItemAction? _reserveItemAction;
        private ObservableRangeCollection<ReserveItemAction> _reserveItemActions;
        private decimal? _pickedQty;
        /// <summary>
        /// Public field rather than a property, so assigning it raises no change notification.
        /// </summary>
        public decimal? ItemAvgCost;
        private bool _allocatedWarning;
        private bool _reservedWarning;
        private bool _canCreateNegativeInventory;
        private bool _showNegativeInventoryWarning;
        private ObservableRangeCollection<QuickSearchSaleOrderListItemDto> _saleOrders;
        private QuickSearchSaleOrderListItemDto _selectedSaleOrder;
        private ObservableRangeCollection<InventoryLocationDto> _locations;

        public OrderListViewItemsPanelItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, InventoryLocationService inventoryLocationService,
            SaleOrderService saleOrderService
        ) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _inventoryLocationService = inventoryLocationService;
            _saleOrderService = saleOrderService;
        }

        /// <summary>
        /// Runs SearchLocationsByName with the filter the view passes in.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLocationsByNameCommand, SearchLocationsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchSaleOrdersByNumberCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSaleOrdersByNumberCommand, SearchSaleOrdersByNumber);

        /// <summary>
        /// Must be assigned before InitializeInternal or any pass-through property is read, because
        /// those dereference Model without a null check.
        /// </summary>
        public OrderItemInfoForReserveDto Model { get; set; }

        public OrderListViewItemsPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment replaces the weak reference wrapper.
            set => _parentViewModel = new WeakReferenceEx<OrderListViewItemsPanelViewModel>(value);
        }

        public bool CanChange { get; set; }

        public bool CanChangeAllocateQty { get; set; }

        public bool CanSelectSaleOrder
        {
            get => !IsProcessed &&
                   (
                       ReserveItemAction == ReserveAction.CreateAndBackOrder
                       || ReserveItemAction == ReserveAction.CreateIncoming
                       || ReserveItemAction == ReserveAction.UseAlternativeFromPreferredLocations
                   );
        }

        public bool Selected => _selected;
        /// <summary>
        /// Explicit interface setter routes through SetSelection so Selected is raised, while the
        /// public Selected stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        /// <summary>
        /// ValidateNullValue makes ValidateReserveItemAction run even when no action is chosen,
        /// which is how the required check is enforced.
        /// </summary>
        [ActionRule(Action = nameof(ValidateReserveItemAction), ValidateNullValue = true, ErrorMessageCode = nameof(CoreResources.v_RequiredMessage))]
        public ReserveItemAction? ReserveItemAction
        {
            get => _reserveItemAction;
            set => SetProperty(() => ReserveItemAction, ref _reserveItemAction, value, false, true);
        }

        public ObservableRangeCollection<ReserveItemAction> ReserveItemActions
        {
            get => _reserveItemActions;
            set
            {
                _reserveItemActions = value;
                RaisePropertyChanged(() => ReserveItemActions, false);
            }
        }

        public string Name => Model.Name;

        public string Description => Model.Description;

        public IList<NameDto> Customers => Model.Customers;

        public long? WarehouseId => Model.WarehouseId;

        public string Warehouse => Model.Warehouse;

        public string OrderNumber => Model.OrderNumber;

        public decimal Ordered => Model.Ordered;

        public decimal NotProcessedQty => Model.NotProcessedQty;

        /// <summary>
        /// True only when NotProcessedQty is positive.
        /// </summary>
        public bool HasProcessedQty => NotProcessedQty > 0;

        public NotReserveAllocationSubType NotReserveAllocationSubType => Model.NotReserveAllocationSubType;

        public string UnitOfMeasure => Model.UnitOfMeasure;

        public ItemType ItemType => Model.ItemType;

        public decimal AvailableQty => Model.AvailableQty;

        public decimal NegativeQty => Model.NegativeQty;

        public decimal AvailableIncomingPoQty => Model.AvailableIncomingPoQty;

        public bool IsProcessed => Model.IsProcessed;

        public string StatusName => Model.StatusName;

        /// <summary>
        /// Casts the model's Status only for sale orders; every other order type yields the enum's
        /// default value.
        /// </summary>
        public SaleOrderItemStatus SaleOrderItemStatus => OrderType == BusinessObjectType.SaleOrder ? (SaleOrderItemStatus)Model.Status : default;

        public BusinessObjectType OrderType => Model.OrderType;

        public string StatusColor => Model.StatusColor;

        /// <summary>
        /// Nulls count as 0, e.g. AllocateQty 3, AdjustmentQty null and ReservePoQty 2 give 5; this
        /// total drives UpdateAvailableActions and ValidateReserveItemAction.
        /// </summary>
        public decimal EnteredQty => AllocateQty.GetValueOrDefault() + AdjustmentQty.GetValueOrDefault() + ReservePoQty.GetValueOrDefault();

        public bool EnteredQtyIsEqualsPickOrderQty
        {
            get
            {
                // The check only applies when the panel was opened from a pick order and a
                // non-zero picked quantity exists; otherwise it passes.
                if (ParentViewModel == null || !ParentViewModel.OpenFromPickOrder || (!PickedQty.HasValue || PickedQty == 0))
                    return true;

                // Exact match required, e.g. picked 5 with entered 4 gives false.
                return EnteredQty == PickedQty;
            }
        }

        /// <summary>
        /// True when the item still has unprocessed quantity and at least one quantity field has a
        /// value, even 0.
        /// </summary>
        public bool CanSetRemainingQtyAction => (!IsProcessed || NotProcessedQty > 0) && (AllocateQty.HasValue || AdjustmentQty.HasValue || ReservePoQty.HasValue);

        /// <summary>
        /// Writes straight through to Model, so Model must already be set.
        /// </summary>
        public AllocationType AllocationType { get => Model.AllocationType; set { Model.AllocationType = value; RaisePropertyChanged(() => AllocationType); } }

        public decimal? PickedQty { get => _pickedQty; set { _pickedQty = value; RaisePropertyChanged(() => PickedQty); } }

        /// <summary>
        /// Only for ReservePoQty
        /// </summary>
        [LessThanOrEqualsNumericRule(OppositeProperty = nameof(Ordered), Order = 0)]
        [NotNegativeRule(Order = 1)]
        public decimal? ReservePoQty { get => _reservePoQty; set => SetProperty(() => ReservePoQty, ref _reservePoQty, value); }

        /// <summary>
        /// Only for Allocate
        /// </summary>
        [LessThanOrEqualsNumericRule(OppositeProperty = nameof(Ordered), Order = 0, IsDisableValidationProperty = nameof(CanCreateNegativeInventory))]
        [NotNegativeRule(Order = 1)]
        public decimal? AllocateQty { get => _allocateQty; set => SetProperty(() => AllocateQty, ref _allocateQty, value); }

        /// <summary>
        /// Only for Adjustment
        /// </summary>
        [NotNegativeRule(Order = 0)]
        public decimal? AdjustmentQty { get => _adjustmentQty; set => SetProperty(() => AdjustmentQty, ref _adjustmentQty, value); }

        /// <summary>
        /// Plain assignment without validation, unlike the quantity properties above it.
        /// </summary>
        public decimal? AdjustmentCost { get => _adjustmentCost; set { _adjustmentCost = value; RaisePropertyChanged(() => AdjustmentCost); } }

        public bool IsAdjustmentAvgCost => _isAdjustmentAvgCost;

        public decimal OrderedSum { get => _orderedSum; set { _orderedSum = value; RaisePropertyChanged(() => OrderedSum); } }

        public decimal AllocatedSum { get => _allocatedSum; set { _allocatedSum = value; RaisePropertyChanged(() => AllocatedSum); } }

        public decimal ReservedSum { get => _reservedSum; set { _reservedSum = value; RaisePropertyChanged(() => ReservedSum); } }
        
        public bool AllocatedWarning { get => _allocatedWarning; set { _allocatedWarning = value; RaisePropertyChanged(() => AllocatedWarning); } }

        public bool ReservedWarning { get => _reservedWarning; set { _reservedWarning = value; RaisePropertyChanged(() => ReservedWarning); } }

        public bool CanCreateNegativeInventory { get => _canCreateNegativeInventory; set { _canCreateNegativeInventory = value; RaisePropertyChanged(() => CanCreateNegativeInventory); } }

        public bool ShowNegativeInventoryWarning { get => _showNegativeInventoryWarning; set { _showNegativeInventoryWarning = value; RaisePropertyChanged(() => ShowNegativeInventoryWarning); } }

        /// <summary>
        /// Preferred action that UpdateAvailableActions applies when nothing is chosen yet and the
        /// action fits the computed list.
        /// </summary>
        public ReserveItemAction? DefaultCompanySettingsAction { get; set; }

        public ObservableRangeCollection<QuickSearchSaleOrderListItemDto> SaleOrders
        {
            get => _saleOrders;
            set
            {
                _saleOrders = value;
                RaisePropertyChanged(() => SaleOrders, false);
            }
        }

        public QuickSearchSaleOrderListItemDto SelectedSaleOrder { get => _selectedSaleOrder; set { _selectedSaleOrder = value; RaisePropertyChanged(() => SelectedSaleOrder); } }

        public ObservableRangeCollection<InventoryLocationDto> Locations
        {
            get => _locations;
            set
            {
                _locations = value;
                RaisePropertyChanged(() => Locations, false);
            }
        }

        /// <summary>
        /// Location is required only for a non-zero adjustment; the second rule then rejects
        /// storage locations for that adjustment.
        /// </summary>
        [ActionRule(Action = nameof(ValidateLocation), ValidateNullValue = true, ErrorMessageCode = nameof(CoreResources.v_RequiredMessage))]
        [ActionRule(Action = nameof(ValidateStorageLocation), Order = 1, ValidateNullValue = true,
            ErrorMessage = "You cannot create adjustment for a storage location.")]
        public InventoryLocationDto SelectedLocation { get => _selectedLocation; set => SetProperty(() => SelectedLocation, ref _selectedLocation, value); }

        public string GroupDescription => Model.GroupDescription;

        protected override Task<bool> InitializeInternal()
        {
            // The base task is not awaited; the flags below are set once its synchronous part has
            // run, and that same task is returned.
            var result = base.InitializeInternal();

            // Computed once here and stored in auto-properties, so later changes to Model do not
            // update them.
            CanChange = !Model.IsProcessed || Model.NotProcessedQty > 0;
            // Allocation also requires a real, non-service item type, e.g. a service item can
            // change other fields but not AllocateQty.
            CanChangeAllocateQty = ItemType != ItemType.None && !ItemType.IsServiceType() && CanChange;

            return result;
        }


        public void SetSelection(bool value)
        {
            _selected = value;

            RaisePropertyChanged(() => Selected, false);
        }

        public void UpdateAvailableActions()
        {
            // Ensured non-null because the return-item branch edits this collection in place
            // instead of replacing it.
            ReserveItemActions ??= new ObservableRangeCollection<ReserveItemAction>();

            // Fully processed items keep whatever list and choice they already have.
            if (IsProcessed && NotProcessedQty <= 0)
                return;

            var list = new List<ReserveItemAction>();

            if (Model.OrderType == BusinessObjectType.SaleOrderReturnItem)
            {
                // The whole ordered quantity is covered, so no action is needed: choice and list
                // are cleared.
                if (EnteredQty == Ordered)
                {
                    list.Clear();
                    ReserveItemAction = null;
                    ReserveItemActions = new ObservableRangeCollection<ReserveItemAction>(list);

                    return;
                }

                // Nothing entered: the existing collection is edited in place and the method
                // returns before the replacement at the end, so options from earlier calls survive
                // except AdjustmentIntoSelectedLocation.
                if (EnteredQty == 0)
                {
                    if (!_reserveItemActions.Contains(ReserveAction.AdjustmentIntoOrderedLocations))
                    {
                        _reserveItemActions.Add(ReserveAction.AdjustmentIntoOrderedLocations);
                    }
                    if (!_reserveItemActions.Contains(ReserveAction.AdjustmentIntoDefaultLocation))
                    {
                        _reserveItemActions.Add(ReserveAction.AdjustmentIntoDefaultLocation);
                    }
                    if (_reserveItemActions.Contains(ReserveAction.AdjustmentIntoSelectedLocation))
                    {
                        _reserveItemActions.Remove(ReserveAction.AdjustmentIntoSelectedLocation);
                    }
                    if (DefaultCompanySettingsAction is not null and not ReserveAction.None && ReserveItemAction is null)
                    {
                        // Only a company default of AdjustmentIntoOrderedLocations is kept; any
                        // other non-None default, or no default, lands on
                        // AdjustmentIntoDefaultLocation.
                        if (DefaultCompanySettingsAction == ReserveAction.AdjustmentIntoOrderedLocations)
                        {
                            ReserveItemAction = ReserveAction.AdjustmentIntoOrderedLocations;
                        }
                        else
                        {
                            ReserveItemAction = ReserveAction.AdjustmentIntoDefaultLocation;
                        }
                    }
                    else
                    {
                        ReserveItemAction = ReserveAction.AdjustmentIntoDefaultLocation;
                    }

                    return;
                }

                // Under-entry, e.g. 4 of 10, offers the two adjustment targets; over-entry, e.g.
                // 12 of 10, offers only the selected-location adjustment.
                if (EnteredQty < Ordered)
                {
                    list.Add(ReserveAction.AdjustmentIntoDefaultLocation);
                    list.Add(ReserveAction.AdjustmentIntoOrderedLocations);

                    if (DefaultCompanySettingsAction is not null and not ReserveAction.None && ReserveItemAction is null)
                    {
                        if (DefaultCompanySettingsAction == ReserveAction.AdjustmentIntoOrderedLocations)
                        {
                            ReserveItemAction = ReserveAction.AdjustmentIntoOrderedLocations;
                        }
                        else
                        {
                            ReserveItemAction = ReserveAction.AdjustmentIntoDefaultLocation;
                        }
                    }
                    else
                    {
                        ReserveItemAction = ReserveAction.AdjustmentIntoDefaultLocation;
                    }
                }
                else
                {
                    list.Add(ReserveAction.AdjustmentIntoSelectedLocation);
                }

                // Drops a previous choice that the new list no longer offers.
                if (ReserveItemAction != null && !list.Contains(ReserveItemAction.Value))
                {
                    ReserveItemAction = null;
                }

                // Falls back to the first option only when something was entered, which in
                // practice covers the over-entry case.
                if (ReserveItemAction == null && EnteredQty > 0)
                {
                    ReserveItemAction = list.FirstOrDefault();
                }
            }
            else
            {
                // HasValue, not non-zero, decides this: a field cleared to 0 still unlocks the
                // full action set.
                if (AllocateQty.HasValue || AdjustmentQty.HasValue || ReservePoQty.HasValue)
                {
                    list.Add(ReserveAction.Default);
                    list.Add(ReserveAction.AdjustmentIntoOrderedLocations);
                    list.Add(ReserveAction.CreateAndBackOrder);
                    list.Add(ReserveAction.UseAlternativeFromPreferredLocations);
                    list.Add(ReserveAction.CreateIncoming);
                    list.Add(ReserveAction.AllocateAvailableFromSelectedLocation);
                    list.Add(ReserveAction.AllocateAvailableFromAllLocations);

                    // Offered only when the parent panel is present and supports back orders.
                    if (ParentViewModel?.SupportBackOrder == true)
                    {
                        list.Add(ReserveAction.UseAvailableWithAlternatives);
                    }

                    if (EnteredQty == Ordered)
                    {
                        list.Clear();
                        ReserveItemAction = null;
                        ReserveItemActions = new ObservableRangeCollection<ReserveItemAction>(list);

                        return;
                    }

                    // Over-entry forces the single selected-location adjustment, replacing any
                    // earlier choice.
                    if (EnteredQty > Ordered)
                    {
                        list.Clear();
                        list.Add(ReserveAction.AdjustmentIntoSelectedLocation);
                        ReserveItemAction = list.FirstOrDefault();
                    }
                }
                else
                {
                    // With no quantities entered only Default is offered.
                    list.Add(ReserveAction.Default);
                }

                // Clears a choice that the rebuilt list no longer contains.
                if (ReserveItemAction != null && !list.Contains(ReserveItemAction.Value))
                {
                    ReserveItemAction = null;
                }

                // Auto-picks only when under-entered: the company default if listed, else
                // AllocateAvailableFromAllLocations if listed, else null; e.g. with only Default
                // listed and a default of CreateIncoming, the result is null.
                if (ReserveItemAction == null && EnteredQty < Ordered)
                {
                    if (DefaultCompanySettingsAction is not null and not ReserveAction.None && list.Contains(DefaultCompanySettingsAction.Value))
                        ReserveItemAction = DefaultCompanySettingsAction;
                    else
                        ReserveItemAction = list.Contains(ReserveAction.AllocateAvailableFromAllLocations) ? ReserveAction.AllocateAvailableFromAllLocations : (ReserveAction?)null;
                }
            }

            // A new collection instance is assigned so bindings see the replacement.
            ReserveItemActions = new ObservableRangeCollection<ReserveItemAction>(list);
        }


        private async Task<bool> SearchSaleOrdersByNumber(SearchFilterModel filter)
        {
            // Limits results to the item's warehouse and customer and to active or transaction
            // buckets, and leaves out the item's own order.
            var filterModel = new QuickSearchSaleOrderFilter
            {
                Name = filter.Search,
                WarehouseId = Model.WarehouseId,
                CustomerId = Model.CustomerId,
                Buckets = new List<SaleOrderBucket> { SaleOrderBucket.Active, SaleOrderBucket.Transaction },
                ExcludeSaleOrderIds = new List<long> { Model.OrderId },
                Take = filter.Take,
                Skip = filter.Skip
            };

            var result = await _saleOrderService.QuickSearch(filterModel);
            if (filterModel.Skip == 0)
            {
                SaleOrders = new ObservableRangeCollection<QuickSearchSaleOrderListItemDto>(result);
            }
            else
            {
                // Later pages append, so SaleOrders must already hold a collection from a first
                // page with Skip 0.
                SaleOrders.AddRange(result);
            }

            // Tells the paging command whether this page returned anything, i.e. whether more may
            // follow.
            return result.Any();
        }

        private async Task<bool> SearchLocationsByName(SearchFilterModel filter)
        {
            // ParentViewModel is read without a null check, so it must be set before this search
            // runs; storage locations are left out unless the panel allows reserving from them.
            var filterModel = new InventoryReceiveLocationFilter
            {
                Name = filter.Search,
                WarehouseId = Model.WarehouseId,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Take = filter.Take,
                Skip = filter.Skip,
                ExcludeStorageLocations = !ParentViewModel.CanReserveFromStorageLocations
            };

            var result = await _inventoryLocationService.SearchForReceive(filterModel);
            if (filterModel.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(result);
            }
            else
            {
                // Appends later pages to the collection created by the first page.
                Locations.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Passes when the adjustment is 0 or absent, so a location is required only for a real
        /// adjustment.
        /// </summary>
        private bool ValidateLocation() => AdjustmentQty.GetValueOrDefault() == 0 || SelectedLocation != null;

        /// <summary>
        /// A null location passes here because ValidateLocation already reports it; only a chosen
        /// storage location fails.
        /// </summary>
        private bool ValidateStorageLocation() => AdjustmentQty.GetValueOrDefault() == 0 || SelectedLocation == null || SelectedLocation.LocationType != InventoryLocationType.Storage;

        private bool ValidateReserveItemAction()
        {
            // Each early return below waives the required-action rule: no panel items, processed
            // item, no offered actions, or quantity fully entered.
            if (ParentViewModel?.Items == null)
                return true;

            if (IsProcessed)
                return true;

            if (ReserveItemActions == null || ReserveItemActions.Count == 0)
                return true;

            if (EnteredQty == Ordered)
                return true;

            // When other rows are selected and this one is not, the row is skipped, so the rule
            // binds selected rows or every row when none is selected.
            if (ParentViewModel.Items.Count(x => x.Selected) > 0 && !Selected)
                return true;

            return ReserveItemAction != null;
        }
    }
}
