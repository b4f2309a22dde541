/*
 * Request to complete one purchase order, with an option to create a bill.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class CompletePurchaseOrderModel
{
    public long PurchaseOrderId { get; set; }

    public bool NeedCreateBill { get; set; }
}
