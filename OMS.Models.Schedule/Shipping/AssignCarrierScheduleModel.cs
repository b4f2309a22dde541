/*
 * Pairs a ship order id with a nullable carrier id for assignment.
 */
namespace OMS.Models.Schedule.Shipping;

public class AssignCarrierScheduleModel
{
    public long ShipOrderId { get; set; }
    public long? CarrierId { get; set; }
}
