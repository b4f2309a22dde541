/*
 * Describes one order line for allocation through its ids, ordered and increased quantities, unit,
 * allocation type and three flags.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class ShortSaleOrderItemTypeDto
{
    public long? SaleOrderId { get; set; }
    public long? SaleOrderItemId { get; set; }
    public long ItemId { get; set; }
    public decimal Ordered { get; set; }
    public decimal? IncreasedQty { get; set; }
    public long? UnitOfMeasureId { get; set; }
    /// <summary>
    /// A Guid left unset is Guid.Empty, not null.
    /// </summary>
    public Guid UniqueId { get; set; }
    public SaleOrderAllocationManagementAllocationType AllocationType { get; set; }

    public bool IsDropShip { get; set; }
    public bool IsProcessed { get; set; }
    
    public bool CanCreatePoRequest { get; set; }
}
