
namespace OMS.ViewModels.Reports.ARAgingSummaryReport;

/// <summary>
/// Tells the AR aging grid how each row is laid out and totalled. Groups show a header, then Child
/// and ParentOther rows, then GroupTotal.
/// </summary>
public enum ARAgingRowType
{
    /// <summary>
    /// Standalone customer (no parent, no group) that
    /// has no children — its own roll-up row.
    /// </summary>
    Standalone = 0,
    /// <summary>
    /// Group header row.
    /// </summary>
    GroupHeader = 1,
    /// <summary>
    /// Child customer row nested under a group.
    /// </summary>
    Child = 2,
    /// <summary>
    /// Parent customer row nested under a group.
    /// </summary>
    ParentOther = 3,
    /// <summary>
    /// Group total row at the bottom of a group.
    /// </summary>
    GroupTotal = 4,

    Parent = 5,
    ParentTotal = 6,
    ChildOnly = 7,
}

/// <summary>
/// Risk goes up with the share of the total due that is past due. Healthy means nothing is past
/// due.
/// </summary>
public enum AgingRiskLevel
{
    /// <summary>
    /// No past-due balance.
    /// </summary>
    Healthy = 0,

    /// <summary>
    /// Some past-due balance, but totaldue not yet predominantly past-due.
    /// </summary>
    Medium = 1,

    /// <summary>
    /// Totaldue rolls primarily into past-due buckets.
    /// </summary>
    High = 2,
}
