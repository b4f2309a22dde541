/*
 * Describes one location entry in a count row's search scope, by id, type, name and index.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    public class InventoryCountOrderItemSearchScopeDto
    {
        public long? InventoryLocationId { get; set; }
        public InventoryLocationType? LocationType { get; set; }
        public string LocationName { get; set; }
        public int Index { get; set; }
    }
}
