/*
 * One pick order line shown for a lot swap, with its item details, pick quantity, position on the
 * order and current lots.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder.Flip;

public class PickOrderItemFlipModel : IdModel
{
    public long ItemId { get; set; }

    public string ItemName { get; set; }

    public string ItemSku { get; set; }

    public string ItemDescription { get; set; }

    public decimal PickQty { get; set; }

    public int Index { get; set; }

    public bool IsNotReservedItem { get; set; }

    public IList<PickOrderItemFlipLotModel> Lots { get; set; } = new List<PickOrderItemFlipLotModel>();
}
