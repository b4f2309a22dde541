/*
 * Represents one order item row in the unreserve panel. It shows read-only values taken from the
 * Model DTO, plus two editable fields, the unreserved quantity and the action, which are checked
 * by attribute rules. When an edit changes a value, the parent panel is told to re-evaluate its
 * commands. SetSuggestedLocations pre-fills the quantity and selection from a set of location
 * quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems
{
    public class UnreserveOrderItemsPanelItemViewModel : ValidationViewModel, ISelectableItemViewModel
    {
        #region Private members

        private bool _selected;
        private decimal? _unreservedQty;
        private UnreserveOrderItemActionType _action;
        /// <summary>
        /// Held through WeakReferenceEx, so Target can come back null. That is why every call
        /// through ParentViewModel uses the null-conditional operator.
        /// </summary>
        private WeakReferenceEx<UnreserveOrderItemsPanelViewModel> _parentViewModel;

        #endregion

        #region Constructor

        public UnreserveOrderItemsPanelItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        #endregion

        #region Properties

        #region Other

        public OrderItemInfoForReserveDto Model { get; set; }

        public UnreserveOrderItemsPanelViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            // The setter always wraps a new reference, so assigning null makes the getter return
            // null rather than keep the previous parent.
            set { _parentViewModel = new WeakReferenceEx<UnreserveOrderItemsPanelViewModel>(value); }
        }

        public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

        public string Name => Model.Name;

        public string Description => Model.Description;

        public string Customer => Model.Customer;

        public string Warehouse => Model.Warehouse;

        public string SONumber => Model.OrderNumber;

        public decimal Ordered => Model.Ordered;

        public string UnitOfMeasure => Model.UnitOfMeasure;

        public ItemType ItemType => Model.ItemType;

        public string StatusName => Model.StatusName;

        public string StatusColor => Model.StatusColor;

        public IList<InventoryLocationQtyDto> SuggestedLocations { get; set; }

        public long? PickOrderId { get; set; }

        #endregion

        #region Inline editing

        /// <summary>
        /// The rules run in their Order values: first the comparison against Ordered, then the
        /// non-negative check, then the required check. The required check is enabled through
        /// Selected, so an unselected row may leave the quantity empty.
        /// </summary>
        [LessThanOrEqualsNumericRule(OppositeProperty = nameof(Ordered), Order = 0)]
        [NotNegativeRule(Order = 1)]
        [RequiredRule(Order = 2, IsEnableValidationProperty = nameof(Selected))]
        public decimal? UnreservedQty { get => _unreservedQty; set { if (SetProperty(() => UnreservedQty, ref _unreservedQty, value)) ParentViewModel?.RaiseCanExecuteChanged(); } }

        [RequiredRule(Order = 0)]
        public UnreserveOrderItemActionType Action { get => _action; set { if (SetProperty(() => Action, ref _action, value)) ParentViewModel?.RaiseCanExecuteChanged(); } }

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// A null or empty list returns early and leaves the previous locations, quantity and
        /// selection untouched.
        /// </summary>
        public void SetSuggestedLocations(IList<InventoryLocationQtyDto> suggestedLocations)
        {
            if (suggestedLocations == null || suggestedLocations.Count == 0)
            {
                return;
            }

            SuggestedLocations = suggestedLocations;
            // The quantity is the total across locations. For example, locations holding 2 and 3
            // give an unreserved quantity of 5.
            _unreservedQty = suggestedLocations.Sum(x => x.Qty);
            // The fields are written directly, skipping per-property notifications.
            // RaisePropertiesChanged then refreshes all bindings at once, and RaiseErrorsChanged
            // republishes validation for the new values.
            _selected = true;
            RaisePropertiesChanged();
            RaiseErrorsChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// After the base setter reports a real change, the parent panel is also told to
        /// re-evaluate its commands, unless the caller passed skipCanExecuteRaise. The base result
        /// is returned unchanged.
        /// </summary>
        protected override bool SetProperty(
            Expression<Func<object>> firstExpression, 
            Expression<Func<object>> secondExpression,
            object obj, 
            object value, 
            bool skipPropertyRaise = false, 
            bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (result)
            {
                if (!skipCanExecuteRaise)
                {
                    ParentViewModel?.RaiseCanExecuteChanged();
                }
            }

            return result;
        }

        #endregion
    }
}
