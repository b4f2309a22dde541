/*
 * Flattens a dimension for list display: type and unit of measure set appear as id plus name, and
 * Values is one string rather than a collection.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionListDto : NameDto
    {
        public string ShortName { get; set; }

        public long? TypeId { get; set; }

        public string Type { get; set; }

        public bool IsInUse { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        public string UnitOfMeasureSetName { get; set; }

        public string Values { get; set; }

        public bool Inactive { get; set; }
    }
}
