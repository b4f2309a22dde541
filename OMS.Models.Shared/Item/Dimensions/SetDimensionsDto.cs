/*
 * Groups per-item dimension lists under one item set id, possibly null.
 */
namespace OMS.Models.Shared.Item.Dimensions;

public class SetDimensionsDto
{
    public long? ItemSetId { get; set; }
    public IList<ItemsDimensionsDto> Dimensions { get; set; }
}
