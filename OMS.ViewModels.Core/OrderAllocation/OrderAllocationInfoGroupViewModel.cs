/*
 * Models one item group in an order allocation and spreads its quantity across the group's item
 * rows. It holds the group's action quantity, unit cost and sale-order rate, and derives from them
 * the amounts, margin or markup, remaining quantity and sum checks. Turning AutoAllocate on
 * distributes ActionQty plus UnlinkToStockQty over Items, using LocationInfo reservations and the
 * ToStockLocation row. Items, LocationInfo, ToStockLocation and AutoAllocateOnlyToSaleOrders must
 * be set before AutoAllocate, because its setter reads them at once. Every property change made
 * through either SetProperty overload also asks the parent panel to refresh its command state.
 */
namespace OMS.ViewModels.Core.OrderAllocation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MireDex.Client.Utils;
    using OMS.Models.Shared.ItemReceipt;
    using OMS.Models.Shared.OrderAllocationInfo;
    using OMS.Models.Shared.Settings;
    using OMS.Models.Shared.Warehouse;
    using OMS.Shared.Common;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.Item;
    using OMS.Shared.Common.Enums.PurchaseOrder;
    using OMS.Shared.Common.Helpers;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;

    public class OrderAllocationInfoGroupViewModel : EditViewModel<OrderAllocationInfoGroupDto>
    {
        /// <summary>
        /// The parent panel is held through WeakReferenceEx, and ParentViewModel returns null while
        /// none has been assigned.
        /// </summary>
        private WeakReferenceEx<DetailedPanelViewModel> _parentViewModel;
        private IList<OrderAllocationInfoItemViewModel> _items;
        private bool _autoAllocate;
        private decimal _totalUnits;
        private decimal _damagedQty;

        private decimal _actionQty;
        private decimal? _actionItemCost;

        private decimal _soAvgRate;

        private bool _isIncrease;

        private bool _autoAllocateOnlyToSaleOrders;

        public OrderAllocationInfoGroupViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        private bool _needResolveLeftQty;
        private decimal? _unlinkToStockQty;
        /// <summary>
        /// This is the baseline that RemainingQty subtracts ActionQty from.
        /// </summary>
        private decimal? _previousActionQty;

        private bool _validateReservedToStockPoItemQty;
        private bool _needResolveReservedToStockPoItemQty;
        private bool _createPOForReservedToStockPoItemQty;
        private decimal? _createPOQtyForReservedToStockPoItemQty;

        public DetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel != null ? _parentViewModel.Target : null;
            set => _parentViewModel = new WeakReferenceEx<DetailedPanelViewModel>(value);
        }

        public IList<OrderAllocationInfoItemViewModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        public IList<ItemReceiptItemLocationInfoModel> LocationInfo { get; set; }

        public bool AutoAllocate
        {
            get => _autoAllocate;
            set
            {
                // Allocation runs only when the value changes, so assigning true twice allocates
                // once. Switching to false leaves every row's quantity as it was.
                if (SetProperty(() => AutoAllocate, ref _autoAllocate, value))
                {
                    AutoAllocateQty();
                }
            }
        }

        public decimal TotalUnits
        {
            get => _totalUnits;
            set => SetProperty(() => TotalUnits, ref _totalUnits, value);
        }

        public decimal DamagedQty
        {
            get => _damagedQty;
            set => SetProperty(() => DamagedQty, ref _damagedQty, value);
        }

        public decimal ActionQty
        {
            get => _actionQty;
            set
            {
                // The listed properties are computed from ActionQty and keep no state of their
                // own, so bindings learn of the change only through these notifications.
                if (SetProperty(() => ActionQty, ref _actionQty, value))
                {
                    RaisePropertyChanged(() => ActionItemAmount);
                    RaisePropertyChanged(() => SoAmount);
                    RaisePropertyChanged(() => SoNetMargin);
                    RaisePropertyChanged(() => TotalActionQty);
                    RaisePropertyChanged(() => QtyToAllocate);
                    RaisePropertyChanged(() => RemainingQty);
                }
            }
        }

        public decimal? ActionItemCost
        {
            get => _actionItemCost;
            set
            {
                if (SetProperty(() => ActionItemCost, ref _actionItemCost, value))
                {
                    // ActionItemAmount and SoNetMargin are computed, so they must be raised here.
                    // The ActionQty setter raises them as well.
                    RaisePropertyChanged(() => ActionItemAmount);
                    RaisePropertyChanged(() => SoNetMargin);
                }
            }
        }

        /// <summary>
        /// A missing cost counts as zero. For example, cost 2.50 and ActionQty 4 give 10.00 before
        /// RoundTotal.
        /// </summary>
        public decimal ActionItemAmount => RoundHelper.RoundTotal(ActionItemCost.GetValueOrDefault() * ActionQty);

        public decimal SoAvgRate
        {
            get => _soAvgRate;
            set
            {
                if (SetProperty(() => SoAvgRate, ref _soAvgRate, value))
                {
                    RaisePropertyChanged(() => SoAmount);
                    RaisePropertyChanged(() => SoNetMargin);
                }
            }
        }

        public decimal SoAmount => RoundHelper.RoundTotal(SoAvgRate * ActionQty);

        /// <summary>
        /// Missing company settings select the markup calculation in SoNetMargin.
        /// </summary>
        public bool IsMarginFlow => CompanySettings != null && CompanySettings.UseMarginForSellingPrice;

        public decimal SoNetMargin
        {
            get
            {
                if (IsMarginFlow)
                {
                    return CustomerPriceHelper.CalculateMargin(SoAmount, ActionItemAmount);
                }

                return CustomerPriceHelper.CalculateMarkup(SoAmount, ActionItemAmount);
            }
        }

        public bool IsIncrease
        {
            get => _isIncrease;
            set => SetProperty(() => IsIncrease, ref _isIncrease, value);
        }

        public bool AutoAllocateOnlyToSaleOrders
        {
            get => _autoAllocateOnlyToSaleOrders;
            set => SetProperty(() => AutoAllocateOnlyToSaleOrders, ref _autoAllocateOnlyToSaleOrders, value);
        }

        /// <summary>
        /// This applies only to an increase. For example, ActionQty 10 with rows holding 3 and null
        /// gives 10 - 3 = 7. A null Items gives the full ActionQty.
        /// </summary>
        public decimal? QtyToAllocate
        {
            get
            {
                if (!IsIncrease)
                {
                    return null;
                }

                return ActionQty - (Items?.Sum(x => x.ActionQty.GetValueOrDefault()) ?? decimal.Zero);
            }
        }

        public bool NeedResolveLeftQty
        {
            get => _needResolveLeftQty;
            set => SetProperty(() => NeedResolveLeftQty, ref _needResolveLeftQty, value);
        }

        /// <summary>
        /// A null PreviousActionQty counts as zero, so previous 8 and action 5 give 3. The rule on
        /// UnlinkToStockQty uses this value as its upper bound.
        /// </summary>
        public decimal RemainingQty => (PreviousActionQty ?? 0) - ActionQty;

        [LessThanOrEqualsNumericRule(
            OppositeProperty = nameof(RemainingQty),
            ErrorMessage = "Cannot enter more than remaining QTY",
            Order = 0)]
        public decimal? UnlinkToStockQty
        {
            get => _unlinkToStockQty;
            set
            {
                // After a real change, each row is revalidated and has all its properties
                // re-raised, and TotalActionQty is notified. Nothing is done while Items is null.
                if (SetProperty(() => UnlinkToStockQty, ref _unlinkToStockQty, value) && Items != null)
                {
                    RaisePropertyChanged(() => TotalActionQty);
                    foreach (var item in Items)
                    {
                        item.Validate();
                        item.RaisePropertiesChanged();
                    }
                }
            }
        }

        public decimal? PreviousActionQty
        {
            get => _previousActionQty;
            set => SetProperty(() => PreviousActionQty, ref _previousActionQty, value);
        }

        public bool ValidateReservedToStockPoItemQty
        {
            get => _validateReservedToStockPoItemQty;
            set => SetProperty(() => ValidateReservedToStockPoItemQty, ref _validateReservedToStockPoItemQty, value);
        }

        public bool NeedResolveReservedToStockPoItemQty
        {
            get => _needResolveReservedToStockPoItemQty;
            set
            {
                // Any change to this flag, on or off, clears the create-PO choice, and that in
                // turn clears its quantity.
                if (SetProperty(() => NeedResolveReservedToStockPoItemQty, ref _needResolveReservedToStockPoItemQty, value))
                {
                    CreatePOForReservedToStockPoItemQty = false;
                }
            }
        }

        public bool CreatePOForReservedToStockPoItemQty
        {
            get => _createPOForReservedToStockPoItemQty;
            set
            {
                if (SetProperty(() => CreatePOForReservedToStockPoItemQty, ref _createPOForReservedToStockPoItemQty, value))
                {
                    if (CreatePOForReservedToStockPoItemQty)
                    {
                        // The PO quantity is the reservation not yet covered by the to-stock row.
                        // For example, reserved 10, received 4 and action 3 give 10 - (4 + 3) = 3.
                        // ToStockLocation must be set before this flag turns on.
                        CreatePOQtyForReservedToStockPoItemQty = Model.ReservedToStockQty
                                                                  .GetValueOrDefault() - (ToStockLocation.ReceivedQty + ToStockLocation.ActionQty.GetValueOrDefault());
                    }
                    else
                    {
                        CreatePOQtyForReservedToStockPoItemQty = null;
                    }
                }
            }
        }

        public decimal? CreatePOQtyForReservedToStockPoItemQty
        {
            get => _createPOQtyForReservedToStockPoItemQty;
            set => SetProperty(() => CreatePOQtyForReservedToStockPoItemQty, ref _createPOQtyForReservedToStockPoItemQty, value);
        }

        public OrderAllocationInfoItemViewModel ToStockLocation { get; set; }

        public bool ToStockLocationIsValid
        {
            get
            {
                // This check applies only to a decrease with a to-stock quantity entered.
                // Increases always pass.
                if (ToStockLocation?.ActionQty != null && !IsIncrease)
                {
                    return ToStockLocation.ActionQty <= ToStockLocation.RemainingQty;
                }

                return true;
            }
        }

        public string ItemName => Model.ItemName;

        public ItemType ItemType => Model.ItemType;

        public string Description => Model.Description;

        public PurchaseOrderItemStatus? PurchaseOrderItemStatus => Model.PurchaseOrderItemStatus;

        public string UnitOfMeasure => Model.UnitOfMeasureAbbreviation;

        public decimal Qty => Model.Qty;

        public string ManufacturerPartNumber => Model.ManufacturerPartNumber;

        public decimal SumLocationQty
        {
            get
            {
                if (Items == null)
                {
                    return decimal.Zero;
                }

                // Rows with no quantity are skipped rather than counted as zero.
                return Items.Where(x => x.ActionQty.HasValue).Sum(x => x.ActionQty.Value);
            }
        }

        /// <summary>
        /// For example, ActionQty 5 plus UnlinkToStockQty 2 gives 7, the total the rows must add up
        /// to.
        /// </summary>
        public decimal TotalActionQty => ActionQty + UnlinkToStockQty.GetValueOrDefault();

        public bool SumLocationQtyIsValid
        {
            get
            {
                // The exact-sum check applies when Items exists and either this is an increase
                // with no to-stock row, or at least one row has a quantity. For example, rows 4
                // and 3 against ActionQty 5 and unlink 2 pass.
                if (Items != null && ((IsIncrease && ToStockLocation == null) || !Items.All(x => !x.ActionQty.HasValue)))
                {
                    return SumLocationQty == TotalActionQty;
                }

                return true;
            }
        }

        public CompanySettingsDto CompanySettings { get; set; }

        /// <summary>
        /// Takes a plain average of rates, not weighted by quantity, over rows linked to a
        /// sale-order item that has a rate. For example, rates 10 and 14 give 12. SoAvgRate stays
        /// unchanged when no row qualifies.
        /// </summary>
        public void CalculateAvgSoRate()
        {
            if (Items == null || Items.Count == 0)
            {
                return;
            }

            var items = Items.Where(x => x.Model.SaleOrderItemId != null && x.Model.SaleOrderItemRate != null).ToList();
            if (items.Count == 0)
            {
                return;
            }

            SoAvgRate = items.Where(x => x.Model.SaleOrderItemRate != null).Average(x => x.Model.SaleOrderItemRate.Value);
        }

        /// <summary>
        /// The check runs only when it is enabled, a reserved-to-stock quantity exists and at least
        /// one row besides the to-stock row exists. For example, reserved 10 against received 4
        /// plus action 3 sets the flag, because 7 &lt; 10. Setting the flag also resets the
        /// create-PO choice.
        /// </summary>
        public void ValidateReservedToStockQty()
        {
            if (ValidateReservedToStockPoItemQty && Model?.ReservedToStockQty != null)
            {
                if (Items != null && Items.Count(x => x != ToStockLocation) > 0)
                {
                    var toAllocate = (ToStockLocation?.ReceivedQty ?? decimal.Zero) + (ToStockLocation?.ActionQty.GetValueOrDefault() ?? decimal.Zero);

                    NeedResolveReservedToStockPoItemQty = toAllocate < Model.ReservedToStockQty.Value;
                }
            }
        }

        /// <summary>
        /// Returns a request only when a shortfall was flagged, creating a PO was chosen and a
        /// quantity is present. The warehouse comes from the to-stock row, so that row must exist.
        /// </summary>
        public WarehouseQtyModel GetCreatePOForReservedQtyModel()
        {
            if (!NeedResolveReservedToStockPoItemQty)
            {
                return null;
            }

            if (!CreatePOForReservedToStockPoItemQty || !CreatePOQtyForReservedToStockPoItemQty.HasValue)
            {
                return null;
            }

            return new WarehouseQtyModel
            {
                WarehouseId = ToStockLocation.Model.WarehouseId,
                Qty = CreatePOQtyForReservedToStockPoItemQty.Value,
                UnitOfMeasureId = Model.UnitOfMeasure?.Id
            };
        }

        public bool IsValid()
        {
            // A null Items list counts as valid, so only the group's own errors matter then.
            return !HasErrors && (Items?.All(x => !x.HasErrors) ?? true);
        }

        /// <summary>
        /// Beyond the base behaviour, this refreshes the parent panel's states and properties so it
        /// reflects this group's current values.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();

            ParentViewModel?.UpdatePanelStates();
            ParentViewModel?.RaisePropertiesChanged();
        }

        protected override bool SetProperty(
            System.Linq.Expressions.Expression<Func<object>> firstExpression,
            System.Linq.Expressions.Expression<Func<object>> secondExpression,
            object obj,
            object value,
            bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            // Both SetProperty overloads pass a real change on to the parent's
            // RaiseCanExecuteChanged unless the caller asks to skip it. Any edited group field
            // therefore refreshes the parent panel.
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            if (result && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return result;
        }

        protected override bool SetProperty<T>(
            System.Linq.Expressions.Expression<Func<T>> property,
            ref T prop,
            T value,
            bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(property, ref prop, value, skipPropertyRaise, skipCanExecuteRaise);

            if (result && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return result;
        }

        private void AutoAllocateQty()
        {
            if (AutoAllocate == false)
            {
                return;
            }

            // The amount to spread covers both the allocated quantity and the quantity unlinked to
            // stock.
            var qty1 = ActionQty + UnlinkToStockQty.GetValueOrDefault();

            // With AutoAllocateOnlyToSaleOrders set, only sale-order rows are used, ordered by
            // OrderId. Otherwise all rows are used, with the to-stock row sorted last, because
            // false orders after true in a descending sort.
            var locations = AutoAllocateOnlyToSaleOrders ?
                Items.Where(x => x.OrderType == BusinessObjectType.SaleOrder).OrderBy(x => x.OrderId)
                    .ToList() : Items.OrderByDescending(x => x != ToStockLocation).ToList();
            // If no sale-order rows exist, the order falls back to every row with the to-stock row
            // last.
            if (AutoAllocateOnlyToSaleOrders && locations.Count == 0)
            {
                locations = Items.OrderByDescending(x => x != ToStockLocation).ToList();
            }

            if (LocationInfo != null && LocationInfo.Count > 0)
            {
                var locationSaleOrderIds = LocationInfo.Where(x => x.Qty.HasValue && x.SaleOrder?.Id != null).Select(x => x.SaleOrder.Id.Value).ToList();
                if (locationSaleOrderIds.Count > 0)
                {
                    // Rows whose sale order has a quantity recorded in LocationInfo move to the
                    // front. The to-stock row still goes after the other rows. LINQ ordering is
                    // stable, so ties keep the earlier order.
                    locations = locations.OrderByDescending(x => x.OrderType == BusinessObjectType.SaleOrder && x.OrderId.HasValue && locationSaleOrderIds.Contains(x.OrderId.Value))
                        .ThenByDescending(x => x != ToStockLocation)
                        .ToList();
                }
            }

            // Traced example: spreading 10 over rows with RemainingQty 3 and 4 and no reservations
            // fills 3 and 4. The leftover 3 is then added to the first row, giving 6 and 4.
            foreach (var item in locations)
            {
                // Once the quantity is used up, every later row is cleared to null.
                if (qty1 == decimal.Zero)
                {
                    item.ActionQty = (decimal?)null;
                }
                else
                {
                    // A reservation is counted only for sale-order rows. It is the sum of
                    // LocationInfo quantities recorded for that row's sale order.
                    var reservedQty = item.OrderType == BusinessObjectType.SaleOrder && (LocationInfo?.Count(x => x.SaleOrder?.Id == item.OrderId && x.Qty != null) ?? 0) > 0 ?
                        LocationInfo.Where(x => x.SaleOrder?.Id == item.OrderId && x.Qty != null)
                            .Sum(x => x.Qty)
                        : (decimal?)null;
                    var isToStockLocation = item == ToStockLocation;
                    // A reservation is assigned up to the quantity left and takes priority over
                    // the row's RemainingQty.
                    if (!isToStockLocation && reservedQty != null)
                    {
                        item.ActionQty = Math.Min(reservedQty.Value, qty1);
                        qty1 -= item.ActionQty.Value;
                    }
                    else if (item.RemainingQty >= qty1 || isToStockLocation)
                    {
                        item.ActionQty = qty1;
                        qty1 = decimal.Zero;
                    }
                    else if (item.RemainingQty > decimal.Zero)
                    {
                        item.ActionQty = item.RemainingQty;
                        qty1 -= item.ActionQty.Value;
                    }
                }
            }

            // Anything still unplaced goes onto the first row in allocation order, even beyond its
            // RemainingQty. A null quantity there is treated as zero first.
            if (qty1 > decimal.Zero)
            {
                var firstDefaultItem = locations.FirstOrDefault();
                if (firstDefaultItem != null)
                {
                    if (firstDefaultItem.ActionQty == null)
                    {
                        firstDefaultItem.ActionQty = decimal.Zero;
                    }

                    firstDefaultItem.ActionQty += qty1;
                }
            }
        }
    }
}
