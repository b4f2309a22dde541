/*
 * Two enums for the AR aging summary: how each row sits in the grouping, and its risk level. Both
 * are numbered implicitly from 0.
 */
namespace OMS.ViewModels.Reports.ARAgingSummaryReport
{
    public enum ARAgingRowType
    {
        Standalone,
        GroupHeader,
        Child,
        ParentOther,
        GroupTotal
    }

    public enum AgingRiskLevel
    {
        Healthy,
        Medium,
        High
    }
}
