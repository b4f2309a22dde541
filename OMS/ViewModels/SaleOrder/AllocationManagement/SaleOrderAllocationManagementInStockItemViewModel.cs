/*
 * Presents one in-stock inventory group (lot, case, location, damage type, expiry) as an
 * allocation row whose only writable field is ReservedQty. ReservedQty is checked by ordered
 * attribute rules: first ValidateStorageLocation rejects reserving from a storage-type location
 * unless the parent allows it, then the value must not exceed the row's available Qty.
 * FillRemainingQtyCommand puts as much of the parent's remaining quantity on this row as the row
 * can cover. The parent is held weakly and read again on each use.
 */
namespace OMS.ViewModels.SaleOrder.AllocationManagement
{
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using ViewModels.Core.Attributes;
    using ViewModels.Core.Validation;
    using Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Navigation;
    using OMS.Models.Shared.SaleOrder.AllocationManagement;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common;

    public class SaleOrderAllocationManagementInStockItemViewModel : Core.Base.EditViewModel<SaleOrderAllocationManagementInStockGroupedItemModel>
    {
        private WeakReferenceEx<SaleOrderAllocationManagementItemViewModel> _parentViewModel;

        public SaleOrderAllocationManagementInStockItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public DelegateCommand FillRemainingQtyCommand => this.GetCommand(() => FillRemainingQtyCommand, this.FillRemainingQty);

        public SaleOrderAllocationManagementItemViewModel ParentViewModel
        {
            get
            {
                return this._parentViewModel?.Target;
            }

            set
            {
                this._parentViewModel = new WeakReferenceEx<SaleOrderAllocationManagementItemViewModel>(value);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, unlike ReservedQty.
        /// </summary>
        public bool Selected { get; set; }

        public DateTime Date => this.Model.Date;

        public string Name => this.Model.Name;

        public decimal Qty => this.Model.Qty;

        [ActionRule(Order = 0, Action = "ValidateStorageLocation", ValidateNullValue = true, ErrorMessage = "You cannot allocate from a storage location. To allocate quantity, create a movement and restock the pick location.")]
        [LessThanOrEqualsNumericRule(Order = 1, OppositeProperty = "Qty")]
        public decimal? ReservedQty
        {
            get
            {
                return this.Model.ReservedQty;
            }

            set => SetProperty(() => ReservedQty, () => Model.ReservedQty, Model, value);
        }

        public string CaseNumber => this.Model.CaseNumber;

        public string LotNumber => this.Model.LotNumber;

        public string Store => this.Model.Store;

        public string Location => this.Model.Location;

        public InventoryLocationType LocationType => this.Model.LocationType;

        public string DamageType => this.Model.DamageType;

        public DateTime? ExpirationDate => this.Model.ExpirationDate;

        private void FillRemainingQty()
        {
            // When the parent has nothing left to allocate (zero or negative), the existing
            // reservation is left as it is.
            if (this.ParentViewModel.RemainingQty <= 0m)
            {
                return;
            }

            // Reserves the smaller of this row's Qty and the parent's remaining quantity: with Qty
            // 10 and remaining 4, ReservedQty becomes 4; with Qty 3 and remaining 4, it becomes 3.
            if (this.Qty >= this.ParentViewModel.RemainingQty)
            {
                this.ReservedQty = this.ParentViewModel.RemainingQty;
            }
            else
            {
                this.ReservedQty = this.Qty;
            }
        }

        public void ClearReservation()
        {
            // The setter raises the change notification, so the view sees the cleared value.
            this.ReservedQty = null;
        }

        private bool ValidateStorageLocation()
        {
            // Empty or zero reservations pass, so clearing a row never raises the storage-location
            // error; the rule is declared with ValidateNullValue, and a null value is accepted
            // here.
            if (this.ReservedQty == null || this.ReservedQty == 0)
            {
                return true;
            }

            // With no parent there is no policy to consult, so the value passes.
            if (this.ParentViewModel == null)
            {
                return true;
            }

            if (this.ParentViewModel.CanReserveFromStorageLocations)
            {
                return true;
            }

            // Only Storage locations are rejected; every other location type passes.
            return this.LocationType != InventoryLocationType.Storage;
        }
    }
}
