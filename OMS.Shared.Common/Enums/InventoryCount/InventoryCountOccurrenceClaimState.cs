using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.InventoryCount;

/// <summary>
/// How far one claim on a scheduled occurrence has got.
///
/// The names mirror InventoryCountRunStatus, but this describes ONE
/// occurrence within a run rather than the whole run, and an occurrence can
/// be Failed without its run being.
/// </summary>
public enum InventoryCountOccurrenceClaimState
{
    /// <summary>
    /// Running is zero, so a newly written claim starts as running unless it is set otherwise.
    /// </summary>
    [Name("Running")]
    [Description("Claimed and in progress. A claim left here by a crash is retried once it goes stale.")]
    Running = 0,

    [Name("Completed")]
    [Description("The occurrence produced its work. Nothing will run it again.")]
    Completed = 1,

    /// <summary>
    /// Failed is retried, unlike Completed, so a retry loop must only pick up Failed or stale
    /// Running claims.
    /// </summary>
    [Name("Failed")]
    [Description("The attempt failed and was recorded. The occurrence can be retried.")]
    Failed = 2
}
