using System.ComponentModel;

namespace OMS.Shared.Common.Models.Enums;

/// <summary>
/// Description texts give display labels; None shows as empty.
/// </summary>
public enum TimeFrameType
{
    [Description("")]
    None,
    [Description("Before")]
    Before,
    [Description("After")]
    After,
    [Description("At")]
    At,
    [Description("Between")]
    Between,
    ExactTime,
    FromModel,

    Deadline = 7,
    NoLaterThan = 9,
    NotSpecified = 10,
    Range = 11,
    [Description("Low Rate")]
    LowRate = 12,
}
