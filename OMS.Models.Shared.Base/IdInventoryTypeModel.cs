/*
 * Pairs an id with its inventory item type. Unlike IdTypeModel it does not override Equals, so
 * instances compare by reference.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class IdInventoryTypeModel
    {
        public IdInventoryTypeModel() { }
        public IdInventoryTypeModel(long id, InventoryItemType inventoryItemType)
        {
            Id = id;
            InventoryItemType = inventoryItemType;
        }
        public long Id { get; set; }
        public InventoryItemType InventoryItemType { get; set; }
    }
}
