/*
 * Pairs a batch of bulk item creation rows with a Guid that identifies the action.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class BulkCreateItemsProgressBarModel
{
    public IList<BulkCreateItemsModel> Items { get; set; }
    public Guid ActionIdentifier { get; set; }
}
