/*
 * Wraps a sequence of ItemDimensionRow with one base DimensionValueDto. It enumerates by handing
 * out the wrapped sequence's own enumerator, so it can be used wherever an IEnumerable of rows is
 * expected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class ItemDimensionRows : IEnumerable<ItemDimensionRow>
    {
        private readonly DimensionValueDto _baseDimension;
        private readonly IEnumerable<ItemDimensionRow> _rows;

        public ItemDimensionRows(DimensionValueDto baseDimension, IEnumerable<ItemDimensionRow> rows)
        {
            _baseDimension = baseDimension;
            // The sequence is kept by reference, not copied. A lazy query runs again on each
            // enumeration, and changes to a backing list show through.
            _rows = rows;
        }

        public DimensionValueDto BaseDimension { get { return _baseDimension; } }

        public IEnumerator<ItemDimensionRow> GetEnumerator() => _rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
