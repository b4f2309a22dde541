/*
 * Picks stock info by an optional item and an optional warehouse.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class ItemWarehouseStockInfoFilterModel : BaseFilter
    {
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
    }
}
