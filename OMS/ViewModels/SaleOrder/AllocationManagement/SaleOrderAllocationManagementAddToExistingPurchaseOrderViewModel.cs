/*
 * Wraps an AddIntoExistingPurchaseOrderModel as a selectable row, exposing the purchase order's
 * name, dates, status, warehouse and vendor as read-only values taken from the model. The
 * selection flag is kept in the view model rather than the model, and every write goes through
 * SetSelected so a Selected change is raised. The parent item view model is held weakly, so
 * ParentViewModel returns null if it was never assigned or has been collected.
 */
namespace OMS.ViewModels.SaleOrder.AllocationManagement
{
    using MireDex.Client.Utils;
    using Shared.Common.Models;
    using System;
    using Utils.Helpers.Messenger;
    using OMS.Models.Shared.SaleOrder;
    using ViewModels.Core.Navigation;
    using ViewModels.Core.Validation;
    using OMS.Shared.Common;
    using Shared.Common.Enums.PurchaseOrder;

    public class SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel : Core.Base.EditViewModel<AddIntoExistingPurchaseOrderModel>, ISelectableItemViewModel
    {
        private bool _selected;

        private WeakReferenceEx<SaleOrderAllocationManagementItemViewModel> _parentViewModel;

        public SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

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

        public bool Selected { get => this._selected; set => SetSelected(value); }

        public string Name => this.Model.Name;

        public DateTime? PoDate => this.Model.PoDate;

        public DateTime? ExpectedDate => this.Model.ExpectedDate;

        public PurchaseOrderStatus Status => this.Model.Status;

        public string WarehouseName => this.Model.WarehouseName;

        public string VendorName => this.Model.VendorName;

        /// <summary>
        /// Public so callers can change selection directly; it stores the value and raises the
        /// notification even when the value is unchanged.
        /// </summary>
        public void SetSelected(bool value)
        {
            this._selected = value;
            this.RaisePropertyChanged(() => Selected);
        }
    }
}
