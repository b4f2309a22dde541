namespace OMS.Models.Shared.Reports.ReportChecker;

/// <summary>
/// Contains the result of comparing an expected report against one or more actual reports.
/// </summary>
public class ReportCheckerComparisonResponseDto
{
    /// <summary>
    /// The expected report result.
    /// </summary>
    public StandartReportResultDto Expected { get; set; }
    /// <summary>
    /// The actual report result.
    /// </summary>
    public StandartReportResultDto Actual { get; set; }
    /// <summary>
    /// The list of field comparisons between the expected and actual report results.
    /// Each entry describes how a specific field compares (equal, not equal, etc.).
    /// </summary>
    public List<StandardReportFieldComparisonResultDto> Fields { get; set; } = [];

    /// <summary>
    /// Always returns an empty string, whatever the contents.
    /// </summary>
    public string GetKey() => string.Empty;
}
