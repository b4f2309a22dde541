/*
 * Batch of bulk vendor credit rows tagged with a Guid action identifier.
 */
namespace OMS.Models.Shared.VendorCredit;

public class BulkCreateVendorCreditsProgressBarModel
{
    public IList<BulkCreateVendorCreditsModel> Items { get; set; }
    public Guid ActionIdentifier { get; set; }
}
