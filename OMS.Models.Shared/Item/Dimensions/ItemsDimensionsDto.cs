/*
 * Links one item id, possibly null, to its list of dimension values.
 */
using OMS.Models.Shared.Dictionaries.Dimension;

namespace OMS.Models.Shared.Item.Dimensions;

public class ItemsDimensionsDto
{
    public long? ItemId { get; set; }
    public IList<DimensionValueDto> Dimensions { get; set; }
}
