/*
 * Asks to finish checking a pick order, with each line's verified flag.
 */
namespace OMS.Models.Shared.PickOrder.Params;

public class CompleteVerificationModel
{
    public long PickOrderId { get; set; }

    public IList<VerifyPickOrderItemModel> Items { get; set; }
}
