/*
 * How a generated item name is built: from the dimensions' short or full names, optionally with
 * the parent description placed first.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum ItemDimensionsNameGenerationMode
{
    [Description("Dimension Short")]
    DimensionShort = 0,

    [Description("Dimension Name")]
    DimensionName = 1,

    [Description("Dimension Name & add Parent description first")]
    DimensionNameAndAddParentDescriptionFirst = 2,

    [Description("Dimension Short & add Parent description first")]
    DimensionShortAndAddParentDescriptionFirst = 3
}
