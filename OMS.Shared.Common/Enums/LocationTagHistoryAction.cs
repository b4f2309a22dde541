using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum LocationTagHistoryAction
{
    [Description("Created")]
    Created = 0,
    [Description("Adjusted")]
    Adjusted = 1,
    [Description("Moved")]
    Moved = 2,
    [Description("Picked")]
    Picked = 3,
    /// <summary>
    /// Removed is labelled "Removed from active list".
    /// </summary>
    [Description("Removed from active list")]
    Removed = 4
}
