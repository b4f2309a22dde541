/*
 * Adds a warehouse and a using type to the inherited ids.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.InventoryLocation.Params
{
    public class LoadDefaultByWarehouseParameter : IdsModel
    {
        public long WarehouseId { get; set; }

        public InventoryLocationsUsingType Type { get; set; }
    }
}
