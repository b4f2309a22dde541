/*
 * Batches door measurements for one sale order and adds a flag that marks partial saves.
 */
namespace OMS.Models.Measurements.Models
{
    public class SaveDoorMeasurementModel
    {
        public long SaleOrderId { get; set; }

        public DoorMeasurementItemDto[] Measurements { get; set; }

        public bool IsPartialSave { get; set; }
    }
}
