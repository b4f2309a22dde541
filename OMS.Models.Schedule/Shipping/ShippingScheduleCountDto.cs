/*
 * Holds per-category row counts plus quantity, pallet, carton, weight and CBM totals for the
 * shipping schedule.
 */
namespace OMS.Models.Schedule.Shipping;

public class ShippingScheduleCountDto
{
    public int All { get; set; }
    public int Attention { get; set; }
    public int UnScheduled { get; set; }
    public int Scheduled { get; set; }
    public int InTransit { get; set; }
    public int Shipped { get; set; }
    public int Closed { get; set; }
    public int HoldOrder { get; set; }
    public int TotalShipOrders { get; set; }
    
    /// <summary>
    /// Decimal totals, so fractional quantities and weights keep their precision.
    /// </summary>
    public decimal TotalQty { get; set; }
    public decimal TotalPallets { get; set; }
    public decimal TotalCartons { get; set; }
    public decimal TotalWeight { get; set; }
    public decimal TotalCBM { get; set; }
}
