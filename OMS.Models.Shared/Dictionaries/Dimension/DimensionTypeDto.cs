/*
 * Adds the DimensionType enum value to a NameDto for a named dimension type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionTypeDto : NameDto
    {
        public DimensionType DimensionType { get; set; }
    }
}
