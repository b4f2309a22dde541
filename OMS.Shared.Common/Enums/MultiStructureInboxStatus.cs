using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum MultiStructureInboxStatus
{

    /// <summary>
    /// None is 0, labelled "Not set".
    /// </summary>
    [Name("None")]
    [Description("Not set")]
    None = 0,

    /// <summary>
    /// Processing marks a worker's claim. Per its label, a stale claim is recovered by the periodic
    /// sweep.
    /// </summary>
    [Name("Processing")]
    [Description("Claimed by a worker; recovered by the periodic sweep if the claim goes stale")]
    Processing = 1,

    [Name("Processed")]
    [Description("All processing steps completed")]
    Processed = 2,

    /// <summary>
    /// Maximum retries reached. Stays in the store; ReconciliationWorker skips it.
    /// Surfaces in "Failed only" UI filter for operator inspection / manual retry.
    /// </summary>
    [Name("Failed")]
    [Description("Retry limit reached; retained for operator inspection and manual retry")]
    Failed = 3
}
