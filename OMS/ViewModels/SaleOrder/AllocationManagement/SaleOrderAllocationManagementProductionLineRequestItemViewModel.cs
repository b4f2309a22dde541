/*
 * A row for a production line request that can supply a sale order allocation. Request, work order
 * and quantity fields are read-only pass-throughs to the model. ReservedQty is the only editable
 * value, and it is written straight onto the model so the model carries the reservation. A
 * validation rule caps the reservation at AvailableToReserveQty. FillRemainingQty sizes the
 * reservation from the parent's RemainingOrderQty, and it does nothing when no parent is attached.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.AllocationManagement;

public class SaleOrderAllocationManagementProductionLineRequestItemViewModel : EditViewModel<SaleOrderAllocationManagementProductionLineRequestItemModel>
{
    /// <summary>
    /// Typed to the concrete parent class because FillRemainingQty needs RemainingOrderQty rather
    /// than the RemainingQty used by the other row types.
    /// </summary>
    private WeakReferenceEx<SaleOrderAllocationManagementItemViewModel> _parentViewModel;
    private string _reservedQtyError;

    public SaleOrderAllocationManagementProductionLineRequestItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public SaleOrderAllocationManagementItemViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderAllocationManagementItemViewModel>(value);
    }

    public DelegateCommand FillRemainingQtyCommand
    {
        get { return GetCommand(() => FillRemainingQtyCommand, FillRemainingQty); }
    }

    public DateTime? RequestDate => Model.RequestDate;
    public string RequestNumber => Model.RequestNumber;
    public IList<NameDto> SaleOrders => Model.SaleOrders;
    public string WorkOrderNumber => Model.WorkOrderNumber;
    public long? WorkOrderId => Model.WorkOrderId;
    public decimal RequestedQty => Model.RequestedQty;
    public decimal ProducedQty => Model.ProducedQty;
    public decimal ReceivedQty => Model.ReceivedQty;
    public decimal AvailableToReserveQty => Model.AvailableToReserveQty;
    public string WarehouseName => Model.WarehouseName;
    public string ReservedQtyError => _reservedQtyError;

    /// <summary>
    /// The cap is AvailableToReserveQty rather than RequestedQty, so quantity already spoken for
    /// elsewhere cannot be reserved twice.
    /// </summary>
    [LessThanOrEqualsNumericRule(Order = 1, OppositeProperty = "AvailableToReserveQty")]
    public decimal? ReservedQty
    {
        get => Model.ReservedQty;
        // This overload of SetProperty stores the value in Model.ReservedQty instead of a backing
        // field, so the getter reads back whatever the model holds.
        set => SetProperty(() => ReservedQty, () => Model.ReservedQty, Model, value);
    }

    public void ClearReservation()
    {
        ReservedQty = null;
    }

    private void FillRemainingQty()
    {
        // Returning early covers both a row with no parent and an order that is already fully
        // allocated, so an existing reservation stays as it is.
        if (ParentViewModel == null || ParentViewModel.RemainingOrderQty <= 0)
            return;

        // Worked case: AvailableToReserveQty 5 with RemainingOrderQty 8 reserves 5, while 12
        // available against 8 remaining reserves 8.
        ReservedQty = AvailableToReserveQty >= ParentViewModel.RemainingOrderQty
            ? ParentViewModel.RemainingOrderQty
            : AvailableToReserveQty;
    }
}
