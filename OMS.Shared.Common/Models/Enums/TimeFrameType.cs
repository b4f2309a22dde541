/*
 * Time frame kinds whose Description attributes hold display labels, for example "No Later Than"
 * for NoLaterThan.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Models.Enums;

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
    /// <summary>
    /// Numbering jumps here: FromModel is 6, so no member has 5, and the later members are 7, 9 and
    /// 12.
    /// </summary>
    [Description("From Model")]
    FromModel = 6,

    [Description("Deadline")]
    Deadline = 7,
    [Description("No Later Than")]
    NoLaterThan = 9,
    [Description("Low Rate")]
    LowRate = 12,
}
