/*
 * Describes one column in a column selector: its key, whether it shows, an optional position and a
 * visibility delegate. An instance can also be built from a ColumnSelectorDto.
 */
using System;
using OMS.Models.Shared.ColumnSelector;

namespace OMS.Domain.Models
{
    public class ColumnSelectorItemModel
    {
        public ColumnSelectorItemModel()
        {
        }
        
        public ColumnSelectorItemModel(ColumnSelectorDto copy)
        {
            ColumnKey = copy.ColumnKey;
            // A DTO with no Show value counts as visible, so null becomes true.
            Show = copy.Show.GetValueOrDefault(true);
            Index = copy.Index;
        }
        
        public string ColumnKey { get; set; }

        public bool Show { get; set; }

        public int? Index { get; set; }

        public Func<bool> ShowAction { get; set; }

        public override string ToString()
        {
            return ColumnKey;
        }
    }
}
