/*
 * Requests in-stock figures for item and location pairs, optionally within one warehouse.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryLocation.Params
{
    public class LoadInStockForLocationsParam
    {
        /// <summary>
        /// Key: ItemId, value: LocationId
        /// </summary>
        public IList<KeyValuePair<long, long>> IdPairs { get; set; }
        public long? WarehouseId { get; set; }
    }
}
