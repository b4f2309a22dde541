/*
 * Groups bulk creation rows under a Guid that identifies one action run.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class BulkCreatePurchaseOrdersProgressBarModel
{
    public IList<BulkCreatePurchaseOrdersModel> Items { get; set; }
    public Guid ActionIdentifier { get; set; }
}
