/*
 * Describes a location used as a default: its type, an optional item with name and description,
 * and an optional warehouse.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.InventoryLocation
{
    public class InventoryLocationAsDefaultDto : NameDto
    {
        public InventoryLocationType LocationType { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public long? WarehouseId { get; set; }
        public string WarehouseName { get; set; }
    }
}
