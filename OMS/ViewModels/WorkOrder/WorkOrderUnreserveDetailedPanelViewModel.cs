/*
 * Runs a panel for unreserving a work order. InitData takes a work order id, loads its quantities
 * and sale order lines, and wraps each line in a child view model that keeps a weak reference back
 * to this panel and reports quantity edits to it. ShowWarning and CanSave compare the total
 * unreserve quantity against the part of the order not yet produced. Save sends the chosen action,
 * the reason and every positive quantity to the work order service, then runs the base save.
 * ClearDataInternal resets the fields directly and raises no change notifications.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.WorkOrder;

public class WorkOrderUnreserveDetailedPanelViewModel : DetailedPanelViewModel<long>
{
    private readonly WorkOrderService _workOrderService;
    private long? _workOrderId;
    private string _reason;
    private WorkOrderUnreserveActionType _selectedAction;
    private decimal _orderedQty;
    private decimal _notAllocatedQty;
    private decimal _allocatedToSoQty;
    private decimal _inProductionQty;
    private decimal _producedQty;
    private decimal _receivedQty;
    private IList<WorkOrderUnreserveSaleOrderViewModel> _saleOrders;

    private string _unitOfMeasure;

    public WorkOrderUnreserveDetailedPanelViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        WorkOrderService workOrderService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _workOrderService = workOrderService;
    }


    public string Reason { get => _reason; set => SetProperty(() => Reason, ref _reason, value); }

    public WorkOrderUnreserveActionType SelectedAction { get => _selectedAction; set => SetProperty(() => SelectedAction, ref _selectedAction, value); }

    public IList<WorkOrderUnreserveSaleOrderViewModel> SaleOrders => _saleOrders;
    public decimal OrderedQty => _orderedQty;

    public decimal NotAllocatedQty => _notAllocatedQty;

    public decimal AllocatedToSoQty => _allocatedToSoQty;

    public decimal InProductionQty => _inProductionQty;

    public decimal ProducedQty => _producedQty;

    public decimal ReceivedQty => _receivedQty;
    public string UnitOfMeasure => _unitOfMeasure;

    public bool ShowWarning
    {
        get
        {   
            // The warning applies only to the reduce-by-sale-order action. For example, ordered
            // 100 and produced 60 leave 40; rows of 25 and 20 total 45, which exceeds 40, so the
            // warning shows. Null, zero and negative quantities are left out by the > 0 filter.
            return SelectedAction == WorkOrderUnreserveActionType.ReduceAllocationBySaleOrder && SaleOrders != null &&
                   SaleOrders.Where(x => x.UnreserveQty > 0).Sum(x => x.UnreserveQty) > OrderedQty - ProducedQty;
        }
    }
    
    protected override void ClearDataInternal()
    {
        _workOrderId = null;
        _reason = null;
        _selectedAction = WorkOrderUnreserveActionType.None;
        _unitOfMeasure = null;
        _orderedQty = decimal.Zero;
        _notAllocatedQty = decimal.Zero;
        _allocatedToSoQty = decimal.Zero;
        _inProductionQty = decimal.Zero;
        _producedQty = decimal.Zero;
        _receivedQty = decimal.Zero;

        _saleOrders = null;
    }

    protected override async Task InitData(object param)
    {
        // Only a boxed long is accepted; null or any other type throws.
        if (param is not long workOrderId)
        {
            throw new ArgumentOutOfRangeException("Invalid data");
        }
        _workOrderId = workOrderId;
        
        var response = await _workOrderService.LoadWorkOrderUnReserveInfo(_workOrderId.Value);

        _orderedQty = response.OrderedQty;
        _notAllocatedQty = response.NotAllocatedQty;
        _allocatedToSoQty = response.AllocatedToSoQty;
        _inProductionQty = response.InProductionQty;
        _producedQty = response.ProducedQty;
        _receivedQty = response.ReceivedQty;
        _unitOfMeasure = response.UnitOfMeasure;
        _saleOrders = response.SaleOrders
            .Select(x =>
            {
                // Each sale order line gets its own row view model, taken from the dependency
                // locator and linked to this panel.
                var vm = DependencyLocatorBase.Resolve<WorkOrderUnreserveSaleOrderViewModel>();
                
                vm.Model = x;
                vm.ParentViewModel = this;
                // Initialization is started without being awaited, so a row may still be
                // initializing when InitData returns.
                vm.Initialize().Forget();
                return vm;
            }).ToList();

        // The backing fields were written directly, so each property is announced here.
        // ShowWarning is announced because it derives from them, and CanExecuteChanged lets Save
        // re-check.
        RaisePropertyChanged(() => OrderedQty);
        RaisePropertyChanged(() => NotAllocatedQty);
        RaisePropertyChanged(() => AllocatedToSoQty);
        RaisePropertyChanged(() => InProductionQty);
        RaisePropertyChanged(() => ProducedQty);
        RaisePropertyChanged(() => ReceivedQty);
        RaisePropertyChanged(() => UnitOfMeasure);
        RaisePropertyChanged(() => SaleOrders);
        RaisePropertyChanged(() => ShowWarning);
        RaiseCanExecuteChanged();
    }

    protected override async Task Save()
    {
        // With no action chosen, nothing is sent and the base save is skipped as well.
        if (SelectedAction == WorkOrderUnreserveActionType.None)
        {
            return;
        }

        // The null-forgiving Value is backed by the filter, since a null quantity fails the > 0
        // test.
        var items = SaleOrders != null ? SaleOrders.Where(x => x.UnreserveQty > 0)
            .Select(x => new IdQtyDto() {Id = x.Model.SaleOrderItemId, Qty = x.UnreserveQty!.Value}).ToList() : null;

        // InitData must have run first; otherwise _workOrderId is null and reading .Value throws.
        // If this call throws, the base save is never reached.
        await _workOrderService.UnReserveWorkOrder(new WorkOrderUnReserveModel { Id = _workOrderId!.Value, ActionType = SelectedAction, Reason = Reason, SaleOrderItems = items });

        await base.Save();
    }

    protected override bool CanSave()
    {
        // Saving needs loaded rows, every row passing validation, at least one positive quantity,
        // and no warning. With 40 left to produce and valid rows of 0 and 10, it returns true.
        if (SaleOrders != null)
        {
            if (SaleOrders.All(x => x.Validate() == ValidationResult.Successful))
            {
                if (SaleOrders.Any(x => x.UnreserveQty > 0))
                {
                    return !ShowWarning;
                }
            }
        }
        return false;
    }
}
