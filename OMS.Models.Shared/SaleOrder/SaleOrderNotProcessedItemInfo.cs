/*
 * Records how much of one item is still unprocessed, with an optional unit; ToString prints it as,
 * for example, "Item: Bolt; Qty: 2.5".
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderNotProcessedItemInfo
{
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public decimal NotProcessedQty { get; set; }

    public override string ToString()
        => $"Item: {ItemName}; Qty: {NotProcessedQty}";
}
