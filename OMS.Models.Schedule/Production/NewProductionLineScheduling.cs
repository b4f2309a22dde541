/*
 * Carries one production request's scheduled quantity, with an optional scheduling id and shipping
 * date.
 */
namespace OMS.Models.Schedule.Production;

public class NewProductionLineScheduling
{
    public long RequestId { get; set; }
    public long? SchedulingId { get; set; }
    public decimal SchedulingQty { get; set; }
    public DateTime? ShippingDate { get; set; }
}
