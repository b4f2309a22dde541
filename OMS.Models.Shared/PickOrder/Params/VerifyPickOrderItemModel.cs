/*
 * Whether one pick order line passed checking.
 */
namespace OMS.Models.Shared.PickOrder.Params;

public class VerifyPickOrderItemModel
{
    public long PickOrderItemId { get; set; }

    public bool Verified { get; set; }
}
