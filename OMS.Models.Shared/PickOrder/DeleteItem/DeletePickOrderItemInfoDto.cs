/*
 * Carries one pick order line together with the ship order line, ship order, sale order line and
 * sale order it is tied to, so that one object holds everything needed to judge deleting that
 * line. The sale order fields are nullable, so a pick line with no linked sale order line still
 * fits. DeletableQty and IsFullDeletion hold the outcome of that judgement. The other ship orders
 * sharing the line are described by the allocation list and the count.
 */
namespace OMS.Models.Shared.PickOrder.DeleteItem;

public class DeletePickOrderItemInfoDto
{
    public long PickOrderItemId { get; set; }
    public long PickOrderId { get; set; }
    public decimal PickOrderQty { get; set; }
    public decimal PickedQty { get; set; }
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? InventoryLocationId { get; set; }

    public long ShipOrderItemId { get; set; }
    public decimal RelationQty { get; set; }
    public decimal ShipOrderItemQty { get; set; }
    public decimal ShipOrderItemShippedQty { get; set; }
    public int ShipOrderItemStatus { get; set; }

    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public int ShipOrderStatus { get; set; }

    public long? SaleOrderItemId { get; set; }
    public decimal? SaleOrderItemOrdered { get; set; }
    public decimal? SaleOrderItemShippedQty { get; set; }
    public int? SaleOrderItemStatus { get; set; }

    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public int PickOrderStatus { get; set; }
    public string PickOrderNumber { get; set; }

    public decimal DeletableQty { get; set; }
    public bool IsFullDeletion { get; set; }

    /// <summary>
    /// The allocations as text; nothing in this class keeps it in step with LinkedAllocations.
    /// </summary>
    public string LinkedAllocationsJson { get; set; }
    public IList<DeletePickOrderItemLinkedAllocationDto> LinkedAllocations { get; set; }
    public int LinkedShipOrderItemCount { get; set; }
}

/// <summary>
/// One ship order's share of a pick order line: its quantity, how much has shipped, and whether it
/// is the ship order being worked on.
/// </summary>
public class DeletePickOrderItemLinkedAllocationDto
{
    public long PickOrderItemId { get; set; }

    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }

    public decimal Qty { get; set; }
    public decimal ShippedQty { get; set; }

    public int ShipOrderStatus { get; set; }
    public bool IsShipped { get; set; }

    public bool IsCurrentShipOrder { get; set; }
    public long? PickOrderId { get; set; }
    public string PickOrderNumber { get; set; }
    public bool IsPicked { get; set; }
}
