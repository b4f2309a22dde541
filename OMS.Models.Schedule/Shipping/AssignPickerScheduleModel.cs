/*
 * Pairs a ship order id with a nullable picker id.
 */
namespace OMS.Models.Schedule.Shipping;

public class AssignPickerScheduleModel
{
    public long ShipOrderId { get; set; }
    public long? PickerId { get; set; }
}
