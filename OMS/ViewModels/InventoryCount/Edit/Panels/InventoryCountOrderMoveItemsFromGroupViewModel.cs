/*
 * Represents one group of source locations for a move, whose total MoveQty is spread across its
 * ItemsFrom rows. Setting MoveQty through the property fills the rows in order, each up to its
 * available quantity. UpdateMoveQty goes the other way: it sums the rows' quantities back into the
 * group without spreading them again.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Models.Shared.InventoryLocation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.InventoryCount.Edit.Panels
{
    public class InventoryCountOrderMoveItemsFromGroupViewModel : ValidationViewModel
    {
        #region Private Fields

        private InventoryLocationQtyDto _location;

        private decimal? _availableQty;

        private decimal? _moveQty;

        private ObservableCollection<InventoryCountOrderMoveItemsFromItemViewModel> _itemsFrom;

        #endregion Private Fields

        #region Public Properties

        public bool FirstGroup { get; set; }

        public InventoryLocationQtyDto Location { get => _location; set => SetProperty(() => Location, ref _location, value); }

        public decimal? AvailableQty { get => _availableQty; set => SetProperty(() => AvailableQty, ref _availableQty, value); }

        /// <summary>
        /// The rule keeps the value between 0 and the group's AvailableQty.
        /// </summary>
        [NumericRangeRule(MinValue = 0, MaxValueOppositeProperty = nameof(AvailableQty), ErrorMessagePattern = "Move Qty should be in the range of {0} to {1}.")]
        public decimal? MoveQty
        {
            get => _moveQty;
            set
            {
                // The spread runs only when the value actually changed and the rows exist.
                if (SetProperty(() => MoveQty, ref _moveQty, value) && ItemsFrom != null)
                    UpdateItemsMoveQty();
            }
        }

        public ObservableCollection<InventoryCountOrderMoveItemsFromItemViewModel> ItemsFrom { get => _itemsFrom; set => SetProperty(() => ItemsFrom, ref _itemsFrom, value); }

        #endregion Public Properties

        #region Constructors

        public InventoryCountOrderMoveItemsFromGroupViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
            : base(validationManager, navigationManager, messenger, viewParams)
        { }

        #endregion Constructors

        /// <summary>
        /// The field is written directly so the setter's spread does not run and overwrite row
        /// quantities. The result is null when ItemsFrom is null.
        /// </summary>
        public void UpdateMoveQty()
        {
            _moveQty = ItemsFrom?.Sum(x => x.MoveQty);

            RaisePropertyChanged(() => MoveQty);
        }

        #region Private Methods

        /// <summary>
        /// A null quantity is spread as 0. For 7 over rows with 5 and 4 available, the rows get 5
        /// and 2, and any later rows get 0. For 12 over the same rows, they get 5 and 4, and the
        /// remaining 3 is not placed anywhere.
        /// </summary>
        private void UpdateItemsMoveQty()
        {
            var qty = _moveQty ?? 0;

            foreach (var itemGroupFrom in ItemsFrom)
            {
                if (itemGroupFrom.AvailableQty > qty)
                {
                    itemGroupFrom.SetMoveQty(qty);

                    qty = 0;
                }
                else
                {
                    itemGroupFrom.SetMoveQty(itemGroupFrom.AvailableQty);
                    qty -= itemGroupFrom.AvailableQty;
                }
            }
        }

        #endregion Private Methods
    }
}
