/*
 * Carries the base dimension values and up to two child dimension values for a child item.
 */
namespace OMS.Models.Shared.Item.Item;

public class SaveChildItemDimensionDto
{
    public IList<long> BaseDimensionValues { get; set; }

    public long? ChildDimensionValue1Id { get; set; }

    public long? ChildDimensionValue2Id { get; set; }
}
