using OMS.Shared.Common.Enums.Reports.ReportChecker;
using System.Diagnostics.CodeAnalysis;

namespace OMS.Models.Shared.Reports.ReportChecker;

/// <summary>
/// Represents the structured result of a standard accounting report.
/// Contains the report type, date range, and a collection of report fields.
/// </summary>
public class StandartReportResultDto
{
    /// <summary>
    /// The date range the report was run for.
    /// </summary>
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public ReportCheckerTypes ReportType { get; set; }
    /// <summary>
    /// Starts empty, never null, so callers can add without a null check.
    /// </summary>
    public List<StandartReportResultBaseFieldDto> Fields { get; set; } = [];
}
