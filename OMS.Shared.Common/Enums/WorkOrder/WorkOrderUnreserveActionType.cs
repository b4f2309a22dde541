/*
 * Ways to release work order reservations. None is 3, so the default value 0 is
 * MoveToStockAllocation.
 */
namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderUnreserveActionType
{
    MoveToStockAllocation = 0,

    ReduceProductionQuantity = 1,

    ReduceAllocationBySaleOrder = 2,
    None = 3,
}
