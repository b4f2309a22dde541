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

    // Read by the code, not declared in the first commit: values continue after the highest.
    Deadline = 7,
    NoLaterThan = 9,
    NotSpecified = 10,
    Range = 11,
    [Description("Low Rate")]
    LowRate = 12,
}
