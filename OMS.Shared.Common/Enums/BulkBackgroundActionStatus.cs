/*
 * Lists the states a bulk background action can report, each with the same text in its Name and
 * Description attributes. Every value is explicit, and the numbering has gaps: 3, 7 to 10, 12, 13,
 * 15 to 18, 21, 23 to 26, 34 and 37 are free. ForceExit at 39 is the highest value.
 */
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
    
    /// <summary>
    /// InProcess (1) and InProgress (33) are separate values whose labels differ only in the last
    /// word, so code that compares statuses or labels must keep them apart.
    /// </summary>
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

    [Name("Conflict")]
    [Description("Conflict")]
    Conflict = 11,
    [Name("Failed")]
    [Description("Failed")]
    Failed = 14,
    [Name("New")]
    [Description("New")]
    New = 19,
    [Name("Obsoleted")]
    [Description("Obsoleted")]
    Obsoleted = 20,
    [Name("Pending")]
    [Description("Pending")]
    Pending = 22,
    [Name("Stopped")]
    [Description("Stopped")]
    Stopped = 27,
    [Name("Stopping")]
    [Description("Stopping")]
    Stopping = 28,
    [Name("Failed Task Token Mismatch")]
    [Description("Failed Task Token Mismatch")]
    FailedTaskTokenMismatch = 29,
    [Name("Running")]
    [Description("Running")]
    Running = 30,
    /// <summary>
    /// Exists (31) and AlreadyExists (36) are likewise distinct values with overlapping labels.
    /// </summary>
    [Name("Exists")]
    [Description("Exists")]
    Exists = 31,
    [Name("Pack List In Progress")]
    [Description("Pack List In Progress")]
    PackListInProgress = 32,
    [Name("In Progress")]
    [Description("In Progress")]
    InProgress = 33,
    [Name("Skipped To Other Thread")]
    [Description("Skipped To Other Thread")]
    SkippedToOtherThread = 35,
    [Name("Already Exists")]
    [Description("Already Exists")]
    AlreadyExists = 36,

    [Name("Loading")]
    [Description("Loading")]
    Loading = 38,
    [Name("Force Exit")]
    [Description("Force Exit")]
    ForceExit = 39,
}
