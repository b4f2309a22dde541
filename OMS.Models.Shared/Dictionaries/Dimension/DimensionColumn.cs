/*
 * Pairs a dimension value with its dimension, both fixed at construction, and shows them as
 * "dimension name - value name".
 */
namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionColumn
    {
        public DimensionColumn(DimensionValueDto value, DimensionDto itemDimension)
        {
            Value = value;
            ItemDimension = itemDimension;
        }

        public DimensionValueDto Value { get; }

        public DimensionDto ItemDimension { get; }

        public override string ToString()
        {
            // A null Name joins as an empty string, but a null Value or ItemDimension throws here.
            return ItemDimension.Name + " - " + Value.Name;
        }
    }
}
