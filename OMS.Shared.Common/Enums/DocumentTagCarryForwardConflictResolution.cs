using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// How a carry-forward target whose tag name clashes with an existing tag is settled.
/// </summary>
public enum DocumentTagCarryForwardConflictResolution
{
    /// <summary>
    /// The tag's carry-forward setting replaces the existing one.
    /// </summary>
    [Name("Replace")]
    [Description("Replace")]
    Replace = 0,

    /// <summary>
    /// The target is left out and the existing setting stays.
    /// </summary>
    [Name("Skip")]
    [Description("Skip")]
    Skip = 1,
}
