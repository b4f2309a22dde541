/*
 * Links a value's optional id and name to the optional id and name of its dimension.
 */
namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionWithValueRelation
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public long? DimensionId { get; set; }

        public string DimensionName { get; set; }
    }
}
