namespace OMS.Models.Shared.PickOrder.SubstituteItem;

/// <summary>
/// Links a pick order line to its sale order line and ship order line.
/// </summary>
public class PickOrderItemSaleOrderItemMapDto
{
    public long PickOrderItemId { get; set; }

    public long SaleOrderItemId { get; set; }

    public long ShipOrderItemId { get; set; }
}
