/*
 * Holds data only, with no logic: it extends NameDto and adds, for each of height, width and jam,
 * a unit-of-measure object, a nullable unit id and a nullable dimension id, plus name lists of
 * dimensions and configurations.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

/// <summary>
/// Short view of an item set with its height, width and jam measures and dimensions.
/// </summary>
public class ItemSetShortDto : NameDto
{
    public long? UnitOfMeasureSetId { get; set; }

    public UnitOfMeasureDto HeightUnitOfMeasureSetMeasure { get; set; }

    public long? HeightUnitOfMeasureSetId { get; set; }

    public UnitOfMeasureDto WidthUnitOfMeasureSetMeasure { get; set; }

    public long? WidthUnitOfMeasureSetId { get; set; }

    public UnitOfMeasureDto JamUnitOfMeasureSetMeasure { get; set; }

    public long? JamUnitOfMeasureSetId { get; set; }

    public string Description { get; set; }

    public ItemType Type { get; set; }

    public bool IsAssemblySet { get; set; }

    public bool SupportInSwingDoor { get; set; }

    public IList<NameDto> Dimensions { get; set; }

    /// <summary>
    /// Nullable like the width and jam ids below, so any of the three measures may be absent.
    /// </summary>
    public long? HeightDimensionId { get; set; }

    public long? WidthDimensionId { get; set; }

    public long? JamDimensionId { get; set; }

    public IList<NameDto> ItemConfigurations { get; set; }
}
