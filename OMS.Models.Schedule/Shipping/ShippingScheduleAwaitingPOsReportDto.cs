/*
 * One flat report row per ship order, covering zone, picking, pallets, carrier and quantities on
 * and not on purchase orders.
 */
namespace OMS.Models.Schedule.Shipping;

public class ShippingScheduleAwaitingPOsReportDto
{
    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public string CustomerDisplayName { get; set; }
    public string ZoneName { get; set; }
    public long? ZoneId { get; set; }
    /// <summary>
    /// Held as a plain int, with PickStatusDescription carrying its text.
    /// </summary>
    public int PickedStatus { get; set; }
    public string PickStatusDescription { get; set; }
    public string PickOrderNumber { get; set; }
    public string AssignedPickers { get; set; }
    public decimal TotalPallets { get; set; }
    public decimal TotalQty { get; set; }
    public string Carrier { get; set; }
    public string IncomingPOItems { get; set; }
    /// <summary>
    /// An int rather than a bool, so it is read numerically.
    /// </summary>
    public int HasAwaitingPOItems { get; set; }
    public decimal TotalQtyOnPOs { get; set; }
    public decimal TotalQtyNotOnPOs { get; set; }
    public int SortPriority { get; set; }
}
