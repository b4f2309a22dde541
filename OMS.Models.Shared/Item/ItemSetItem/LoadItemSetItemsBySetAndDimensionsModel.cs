/*
 * Requests the items of one item set that match the given dimension filters.
 */
using OMS.Models.Shared.Filter;

namespace OMS.Models.Shared.Item.ItemSetItem
{
    public class LoadItemSetItemsBySetAndDimensionsModel
    {
        public long ItemSetId { get; set; }

        public IList<ShortDimensionFilterModel> Dimensions { get; set; }
    }
}
