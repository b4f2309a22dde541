using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Values are explicit and 3 is unused, so stored numbers stay valid; a new status should take an
/// unused value.
/// </summary>
public enum BulkBackgroundActionStatus
{
    [Description("None")]
    [Name("None")]
    None = 0,
    
    [Description("In Process")]
    [Name("In Process")]
    InProcess = 1,

    [Description("Completed")]
    [Name("Completed")]
    Completed = 2,

    [Description("Canceled")]
    [Name("Canceled")]
    Canceled = 4,

    [Description("Paused")]
    [Name("Paused")]
    Paused = 5,

    /// <summary>
    /// Returned in place of starting a job when the same action type is already running.
    /// </summary>
    [Description("Same action already running")]
    [Name("Same action already running")]
    SameActionAlreadyRunning = 6,
}
