/*
 * Ways to show a dimension (value, short form, name or description), each with a display
 * description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

public enum DimensionViewType
{
    [Description("Value")]
    Value = 0,
    [Description("Short")]
    Short = 1,
    [Description("Name")]
    Name = 2,
    [Description("Description")]
    Description = 3,
}
