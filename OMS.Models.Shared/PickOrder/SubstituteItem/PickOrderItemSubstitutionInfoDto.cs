namespace OMS.Models.Shared.PickOrder.SubstituteItem;

/// <summary>
/// Quantities on a pick order line that is being swapped, with IsPartial and the ship orders that
/// share the line.
/// </summary>
public class PickOrderItemSubstitutionInfoDto
{
    public long PickOrderItemId { get; set; }

    public decimal SaleOrderItemOrdered { get; set; }

    public decimal PickOrderQty { get; set; }

    public decimal PickedQty { get; set; }

    public bool IsPartial { get; set; }

    public IList<ShipOrderLinkageDto> LinkedShipOrders { get; set; }
}

/// <summary>
/// One ship order's share of the line, with its shipped and picked amounts and whether it belongs
/// to the current pick order.
/// </summary>
public class ShipOrderLinkageDto
{
    public long PickOrderItemId { get; set; }

    public long ShipOrderId { get; set; }

    public string SONumber { get; set; }

    public decimal Qty { get; set; }

    public bool IsCurrentPickOrder { get; set; }

    public bool IsShipped { get; set; }

    public decimal ShippedQty { get; set; }

    public decimal PickedQty { get; set; }
}
