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
    All
}
