using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// All is a filter choice rather than a real state of a record.
/// </summary>
public enum ActiveState
{
    [Description("Active")]
    Active,
    [Description("Inactive")]
    Inactive,
    [Description("View All")]
    All,

    [Description("No")]
    No = 10,
    [Description("Expired")]
    Expired = 11,
    [Description("Undefined")]
    Undefined = 13,
    [Description("This")]
    This = 15,
    [Description("This And Inactive")]
    ThisAndInactive = 16,
    [Description("No Matter")]
    NoMatter = 17,
    [Description("Yes")]
    Yes = 18,
    [Description("Archived")]
    Archived = 19,
    [Description("Active Only")]
    ActiveOnly = 20,
    [Description("Empty")]
    Empty = 21,
}
