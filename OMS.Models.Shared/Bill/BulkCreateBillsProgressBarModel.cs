/*
 * Wraps a list of bulk bill rows with a Guid that tags the action they belong to.
 */
namespace OMS.Models.Shared.Bill;

public class BulkCreateBillsProgressBarModel
{
    public IList<BulkCreateBillsModel> Items { get; set; }
    public Guid ActionIdentifier { get; set; }
}
