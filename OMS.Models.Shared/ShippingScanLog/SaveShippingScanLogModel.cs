/*
 * Scan log request linking a ship order item and a pick order item, with an optional package.
 */
namespace OMS.Models.Shared.ShippingScanLog
{
    public class SaveShippingScanLogModel
    {
        public long ShipOrderItemId { get; set;}
        public long PickOrderItemId { get; set;}
        public long? ShipOrderItemPackageId { get; set;}
    }
}
