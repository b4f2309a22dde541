/*
 * Narrows an item location search by one item or a list of items, by a location and by a
 * warehouse.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Item.Item.ItemLocationSearch
{
    public class ItemLocationSearchFilter : BaseFilter
    {
        public long? ItemId { get; set; }
        public IList<long>? ItemIds { get; set; }
        public long? LocationId { get; set; }
        public long? WarehouseId { get; set; }
    }
}
