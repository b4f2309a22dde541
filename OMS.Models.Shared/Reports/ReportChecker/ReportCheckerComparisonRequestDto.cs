/*
 * Carries one expected report type, several actual report types to compare it against, a shared
 * report filter and a client identifier.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Reports.ReportChecker;

namespace OMS.Models.Shared.Reports.ReportChecker;

/// <summary>
/// Request to run reports for comparison.
/// </summary>
public class ReportCheckerComparisonRequestDto
{
    public ReportCheckerTypes Expected { get; set; }
    public ReportCheckerTypes[] Actuals { get; set; }
    public BaseReportFilter Filter { get; set; }
    public string ClientId { get; set; }
}
