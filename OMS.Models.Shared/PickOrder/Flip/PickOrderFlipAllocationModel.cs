/*
 * Ties one pick order line to the lot changes made for it.
 */
namespace OMS.Models.Shared.PickOrder.Flip;

public class PickOrderFlipAllocationModel
{
    public long? PickOrderItemId { get; set; }

    public IList<PickOrderFlipLotAllocationModel> LotItems { get; set; } = new List<PickOrderFlipLotAllocationModel>();
}
