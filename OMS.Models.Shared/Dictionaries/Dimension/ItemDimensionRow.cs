/*
 * Holds one row of an item's dimension table: the dimension, the chosen value and the
 * DimensionColumn list beside them, all read-only after construction.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class ItemDimensionRow
    {
        public ItemDimensionRow(IList<DimensionColumn> columns, DimensionDto itemDimension, DimensionValueDto value)
        {
            // The caller's list is kept by reference, so later changes to it show through Columns.
            Columns = columns;
            ItemDimension = itemDimension;
            Value = value;
        }

        public DimensionDto ItemDimension { get; }

        public IList<DimensionColumn> Columns { get; }

        public DimensionValueDto Value { get; }

        public override string ToString()
        {
            // A null dimension name shows as an empty string; a null ItemDimension still throws.
            return ItemDimension.Name ?? "";
        }
    }
}
