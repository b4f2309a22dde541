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
    [Description("Exact Time")]
    ExactTime,
    [Description("From Model")]
    FromModel,

    [Description("Deadline")]
    Deadline = 7,
    [Description("No Later Than")]
    NoLaterThan = 9,
    [Description("Not Specified")]
    NotSpecified = 10,
    [Description("Range")]
    Range = 11,
    [Description("Low Rate")]
    LowRate = 12,
}
