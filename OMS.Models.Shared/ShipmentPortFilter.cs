/*
 * Filter for shipment ports by name, optional port type and optional warehouse, on top of
 * BaseFilter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared
{
    public class ShipmentPortFilter : BaseFilter
    {
        public string Name { get; set; }
        public ShipmentPortType? Type { get; set; }
        public long? WarehouseId { get; set; }
    }
}
