namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Moves a quantity of a pick order line's stock onto one pallet.
/// </summary>
public class SplitPickOrderItemInventoriesByPalletParam
{
    public long PickOrderItemId { get; set; }

    public long PalletId { get; set; }

    public decimal Qty { get; set; }
}
