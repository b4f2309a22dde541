/*
 * Names one order line and its order by id, together with the line status to set.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class UpdateSaleOrderItemStatusModel
{
    public long SaleOrderItemId { get; set; }
    public long SaleOrderId { get; set; }
    public SaleOrderItemStatus Status { get; set; }
}
