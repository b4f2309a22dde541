/*
 * Totals over a set of pick orders: pick and ship order counts, quantity, pallets, cartons, weight
 * and CBM.
 */
namespace OMS.Models.Shared.PickOrder;

public class PickOrderTotalsDto
{
    public int TotalPickOrders { get; set; }

    public int TotalShipOrders { get; set; }

    public decimal TotalQty { get; set; }

    public decimal TotalPallets { get; set; }

    public decimal TotalCartons { get; set; }

    public decimal TotalWeight { get; set; }

    public decimal TotalCBM { get; set; }
}
