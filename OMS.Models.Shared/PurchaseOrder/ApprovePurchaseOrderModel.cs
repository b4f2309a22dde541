/*
 * Approval request that adds a confirmation number and an optional expected date.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class ApprovePurchaseOrderModel : OrderMessageModel
{
    public string ConfirmationNumber { get; set; }
    public DateTime? ExpectedDate { get; set; }
}
