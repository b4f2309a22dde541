/*
 * Schedules one ship order, optionally tied to a sale or transfer order, with truck type, driver,
 * zone, stop and date. RouteScheduling is ignored by JSON, so only server code can set it.
 */
using Newtonsoft.Json;

namespace OMS.Models.Schedule.Shipping.Contracts;

public class ScheduleShippingContract
{
    public long? SaleOrderId { get; set; }
    public long? TransferOrderId { get; set; }
    public long ShipOrderId { get; set; }
    public long? TruckTypeId { get; set; }
    public long? DriverId { get; set; }
    public long? ShippingZoneId { get; set; }

    public decimal? Stop { get; set; }
    public DateTime Date { get; set; }
    /// <summary>
    /// If return true, function return ShippingSchedulingDto 
    /// </summary>
    [JsonIgnore]
    public bool RouteScheduling { get; set; }
}
