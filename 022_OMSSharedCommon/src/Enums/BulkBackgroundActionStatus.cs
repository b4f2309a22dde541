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

    [Name("Already Run")]
    AlreadyRun = 8,
    [Name("Already Running")]
    AlreadyRunning = 9,
    [Name("Cancelled")]
    Cancelled = 10,
    [Name("Conflict")]
    Conflict = 11,
    [Name("Duplicate Bulk Action")]
    DuplicateBulkAction = 12,
    [Name("Failed")]
    Failed = 14,
    [Name("New")]
    New = 19,
    [Name("Obsoleted")]
    Obsoleted = 20,
    [Name("Pending")]
    Pending = 22,
    [Name("Stopped")]
    Stopped = 27,
    [Name("Stopping")]
    Stopping = 28,
    [Name("Failed Task Token Mismatch")]
    FailedTaskTokenMismatch = 29,
    [Name("Running")]
    Running = 30,
    [Name("Exists")]
    Exists = 31,
    [Name("Pack List In Progress")]
    PackListInProgress = 32,
    [Name("In Progress")]
    InProgress = 33,
    [Name("Running By Another")]
    RunningByAnother = 34,
    [Name("Skipped To Other Thread")]
    SkippedToOtherThread = 35,
    [Name("Already Exists")]
    AlreadyExists = 36,
    [Name("Running Elsewhere")]
    RunningElsewhere = 37,

    [Name("Loading")]
    Loading = 38,
    [Name("Force Exit")]
    ForceExit = 39,
}
