/*
 * Holds the inputs for a list-cost history query: the item, plus an optional UniOfMeasureId and
 * CustomerId.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Item.Item
{
    public class ItemListCostHistoryInputModel
    {
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public long? UniOfMeasureId { get; set; }

        public long? CustomerId { get; set; }
    } 
}
