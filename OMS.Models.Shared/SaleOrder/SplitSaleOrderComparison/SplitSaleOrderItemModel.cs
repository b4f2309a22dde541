/*
 * Gives one existing order line's id with the quantity, optional unit and rate to use for it.
 */
namespace OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderItemModel
{
    public long SaleOrderItemId { get; set; }
    public decimal Qty { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public decimal Rate { get; set; }
}
