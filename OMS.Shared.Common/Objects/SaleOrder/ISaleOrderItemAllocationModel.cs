/*
 * Allocation state of a sale order line. It holds the item, group, unit of measure and ordered
 * quantity, the allocation type and not-reserve subtype, the status and point-of-sale action, the
 * allocation warehouse, and flags for expense, processed, drop-ship, pick-up and PO request.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Objects.SaleOrder;

public interface ISaleOrderItemAllocationModel : IIdModel
{
    long? ItemId { get; set; }

    long? GroupId { get; set; }

    long? UnitOfMeasureId { get; set; }

    decimal Ordered { get; set; }

    bool IsExpenseItem { get; set; }

    AllocationType AllocationType { get; set; }

    NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }

    SaleOrderItemStatus Status { get; set; }

    PointOfSaleProcessingActionType PointOfSaleProcessingActionType { get; set; }

    bool IsProcessed { get; set; }

    bool IsDropShip { get; set; }

    bool IsPickUpItem { get; set; }

    bool CanCreatePoRequest { get; set; }

    long? AllocationWarehouseId { get; set; }
}
