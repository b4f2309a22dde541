/*
 * Sale order details for a purchase order request: Id, number, customer and amount.
 */
namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderRequestSaleOrderInfoModel
{
    public long? Id { get; set; }
    public string? SONumber { get; set; }
    public string? CustomerName { get; set; }
    public decimal SoAmount { get; set; }
}
