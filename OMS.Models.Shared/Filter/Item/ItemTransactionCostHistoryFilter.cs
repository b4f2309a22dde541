/*
 * Criteria for item transaction cost history, narrowed by optional warehouse, item and unit of
 * measure ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Item
{
    public class ItemTransactionCostHistoryFilter : BaseFilter
    {
        public long? WarehouseId { get; set; }

        public long? ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
