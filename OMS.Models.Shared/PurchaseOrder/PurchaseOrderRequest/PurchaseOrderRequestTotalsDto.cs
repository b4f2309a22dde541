/*
 * Total quantity and amount across a set of purchase order requests.
 */
namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestTotalsDto
{
    public decimal TotalQty { get; set; }
    public decimal TotalAmount { get; set; }
}
