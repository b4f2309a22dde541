/*
 * Flat row for one dimension value on an item, carrying the dimension's ordering, naming order,
 * table flag and default main or secondary role. It also holds the value's own nullable priority
 * number.
 */
namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class ItemDimensionInfoDto
    {
        public long? ItemId { get; set; }

        public string DimensionValueName { get; set; }

        public string DimensionName { get; set; }

        public bool IsTableDimension { get; set; }

        public int OrderValue { get; set; }

        public int NamingOrder { get; set; }

        public bool DefaultMainDimension { get; set; }

        public bool DefaultSecondaryDimension { get; set; }

        public int? ValuePriorityNumber { get; set; }
    }
}
