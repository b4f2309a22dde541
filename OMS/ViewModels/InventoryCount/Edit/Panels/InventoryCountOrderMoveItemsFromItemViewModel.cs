/*
 * Represents one source location row of a move. All of its values are read from a
 * MoveFromLocationModel, and its quantity changes only through SetMoveQty. That method writes the
 * quantity into the model and notifies both this row and the owning item view model's MovingQty.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.InventoryCount.Edit.Panels
{
    public class InventoryCountOrderMoveItemsFromItemViewModel : ValidationViewModel
    {
        #region Private Fields

        /// <summary>
        /// This row has two parents: the item view model, which is told about quantity changes, and
        /// the location group whose spread sets this row's quantity.
        /// </summary>
        private WeakReferenceEx<InventoryCountOrderMoveItemsItemViewModel> _parentViewModel;

        private WeakReferenceEx<InventoryCountOrderMoveItemsFromGroupViewModel> _parentGroupViewModel;

        #endregion Private Fields

        #region Constructors

        public InventoryCountOrderMoveItemsFromItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
            : base(validationManager, navigationManager, messenger, viewParams)
        { }

        #endregion Constructors

        #region Public Properties

        public InventoryCountOrderMoveItemsItemViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<InventoryCountOrderMoveItemsItemViewModel>(value); }
        }

        public InventoryCountOrderMoveItemsFromGroupViewModel ParentGroupViewModel
        {
            get { return _parentGroupViewModel?.Target; }
            set { _parentGroupViewModel = new WeakReferenceEx<InventoryCountOrderMoveItemsFromGroupViewModel>( value); }
        }

        public MoveFromLocationModel Model { get; set; }

        public NameDto Location => Model.Location;

        public NameDto Pallet => Model.Pallet;

        /// <summary>
        /// The upper bound for MoveQty's range rule and for how much the group's spread assigns to
        /// this row.
        /// </summary>
        public decimal AvailableQty => Model.Location.Qty;

        /// <summary>
        /// The property is read-only, so quantities enter through SetMoveQty while the rule still
        /// validates 0 to AvailableQty.
        /// </summary>
        [NumericRangeRule(MinValue = 0, MaxValueOppositeProperty = nameof(AvailableQty), ErrorMessagePattern = "Move Qty should be in the range of {0} to {1}.")]
        public decimal? MoveQty => Model?.Qty;

        /// <summary>
        /// The group's UpdateItemsMoveQty calls this for each row. After writing Model.Qty it
        /// notifies this row's MoveQty and the item parent's MovingQty, skipping the parent when
        /// none is set.
        /// </summary>
        public void SetMoveQty(decimal? value)
        {
            Model.Qty = value;

            RaisePropertyChanged(() => MoveQty);

            ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.MovingQty);
        }

        #endregion Public Properties
    }
}
