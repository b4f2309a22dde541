/*
 * Holds the fields shown for one location in a list. WarehouseId is non-nullable here, unlike on
 * the edit form.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.InventoryLocation
{
    public class InventoryLocationListDto : NameDto
    {
        public InventoryLocationType LocationType { get; set; }
        public bool IsDefaultReceiveLocation { get; set; }
        public bool IsDefaultPickLocation { get; set; }
        public bool IsInactive { get; set; }
        public long WarehouseId { get; set; }
    }
}
