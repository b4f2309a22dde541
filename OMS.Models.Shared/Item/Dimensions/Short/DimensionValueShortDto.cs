/*
 * Adds a nullable owning dimension id to NameDto's name fields.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Dimensions.Short;

public class DimensionValueShortDto : NameDto
{
    public long? DimensionId { get; set; }
}
