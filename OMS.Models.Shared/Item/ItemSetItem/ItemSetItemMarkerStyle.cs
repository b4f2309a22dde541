/*
 * Describes a marker style: a dimension and a dimension value with its name, an item set name and
 * a quantity.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.ItemSetItem
{
    public class ItemSetItemMarkerStyle : BaseDto
    {
        public long? DimensionId { get; set; }

        public long? DimensionValueId { get; set; }

        public string DimensionValueName { get; set; }

        public string ItemSetName { get; set; }

        public decimal Qty { get; set; }
    }
}
