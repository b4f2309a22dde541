/*
 * Links an inventory item to the object that added it and to the one using it, each given by an id
 * and a type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class InventoryParamModel
    {
        public long ItemId { get; set; }
        public long AddedById { get; set; }
        public InventoryAddedByType AddedByType { get; set; }
        public long UsedById { get; set; }
        public InventoryItemType UsedByType { get; set; }
    }
}
