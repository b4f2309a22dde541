/*
 * Stores the verified flags of a pick order's lines as they are so far.
 */
namespace OMS.Models.Shared.PickOrder.Params;

public class SaveVerificationModel
{
    public long PickOrderId { get; set; }

    public IList<VerifyPickOrderItemModel> Items { get; set; }
}
