/*
 * Answer to a receive check, holding either a draft receipt id or an error message.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class CanReceiveResult
{
    public long? DraftItemReceiptId { get; set; }
    public string ErrorMessage { get; set; }
}
