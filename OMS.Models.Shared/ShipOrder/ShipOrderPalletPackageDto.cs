/*
 * Gives the quantity, case pack and optional weight of one ship order on one pallet.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderPalletPackageDto
{
    public long PalletId { get; set; }

    public string? PalletName { get; set; }

    public long ShipOrderId { get; set; }

    public decimal Qty { get; set; }

    public decimal CasePack { get; set; }

    public decimal? Weight { get; set; }
}
