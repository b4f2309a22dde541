/*
 * Requests locations by id, optionally for one item and unit of measure.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryLocation
{
    public class LoadInventoryLocationsByIdsModel
    {
        public IList<long> Ids { get; set; }
        public long? ItemId { get; set; }
        public long? UomId { get; set; }
    }
}
