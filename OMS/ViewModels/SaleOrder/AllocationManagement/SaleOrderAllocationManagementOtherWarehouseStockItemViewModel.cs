/*
 * A row for stock of the same item in another warehouse, wrapping a WarehouseQtyModel so the user
 * can reserve part of that warehouse's quantity toward a parent allocation item. The reservation
 * lives in a private field rather than on the model, and validation keeps it no larger than the
 * available Qty. FillRemainingQtyCommand asks the parent how much is still unallocated and
 * reserves the smaller of that and Qty. ClearReservation resets the row to no reservation, and
 * ParentViewModel must be assigned before the command runs.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.AllocationManagement.Interfaces;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.AllocationManagement;

public class SaleOrderAllocationManagementOtherWarehouseStockItemViewModel : EditViewModel<WarehouseQtyModel>
{
    private decimal? _reservedQty;
    /// <summary>
    /// Set by whoever builds the row; the getter returns null until a parent has been assigned.
    /// </summary>
    private WeakReferenceEx<IAllocationManagementItemViewModel> _parentViewModel;

    public SaleOrderAllocationManagementOtherWarehouseStockItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand FillRemainingQtyCommand
    {
        get { return GetCommand(() => FillRemainingQtyCommand, FillRemainingQty); }
    }

    public IAllocationManagementItemViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IAllocationManagementItemViewModel>(value);
    }

    public bool Selected { get; set; }
    public decimal Qty { get => Model.Qty; }

    /// <summary>
    /// Going through SetProperty raises change notification, so the validation rule against Qty is
    /// re-checked on each edit.
    /// </summary>
    [LessThanOrEqualsNumericRule(OppositeProperty = "Qty")]
    public decimal? ReservedQty { get => _reservedQty; set => SetProperty(() => ReservedQty, ref _reservedQty, value); }

    public string Store { get => Model.WarehouseName; }

    public void ClearReservation()
    {
        ReservedQty = null;
    }

    private void FillRemainingQty()
    {
        // With nothing left to allocate (zero or negative), the current ReservedQty is left
        // untouched rather than cleared.
        if (ParentViewModel.RemainingQty <= 0)
        {
            return;
        }

        // Reserves the smaller of the two amounts: Qty 10 with 4 remaining reserves 4, and Qty 3
        // with 4 remaining reserves 3.
        if (Qty >= ParentViewModel.RemainingQty)
        {
            ReservedQty = ParentViewModel.RemainingQty;
        }
        else
        {
            ReservedQty = Qty;
        }
    }
}
