using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.InventoryLocation
{
    public class InventoryLocationFilter : NameFilter
    {
        private IList<long> _warehouseIds;

        public long? WarehouseId { get; set; }

        // filter is used in autosuggest, so it'll be simplier and easier to send WarehouseId instead of WarehouseIds
        public IList<long> WarehouseIds
        {
            get
            {
                // Once WarehouseId is set, this returns a new one-item list on every read and
                // replaces whatever was stored; a list that was set is returned only while
                // WarehouseId is null.
                return WarehouseId != null ? (_warehouseIds = new List<long> { WarehouseId.Value }) : _warehouseIds;
            }
            set { _warehouseIds = value; }
        }

        public bool ShowInactive { get; set; }
    }
}
