/*
 * Pairs one order line's id, status and item name with its parent order's id and status; ToString
 * shows only the item name.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class ShortSaleOrderItemInfoDto
{
    public long SaleOrderItemId { get; set; }
    public SaleOrderItemStatus SaleOrderItemStatus { get; set; }
    public string ItemName { get; set; }

    public long SaleOrderId { get; set; }
    public SaleOrderStatus SaleOrderStatus { get; set; }
    public override string ToString()
    {
        return ItemName;
    }
}
