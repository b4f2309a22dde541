/*
 * Data handed to the detailed panel: the two report types compared, their per-field results, and a
 * flag the panel exposes as DisableCompare. Fields starts as an empty list rather than null.
 */
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Shared.Common.Enums.Reports.ReportChecker;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports.ReportChecker.Models;

public class ReportCheckerItemDetailedPanelModel
{
    #region Properties

    public ReportCheckerTypes ActualReportType { get; set; }

    public ReportCheckerTypes ExpectedReportType { get; set; }

    public List<StandardReportFieldComparisonResultDto> Fields { get; set; } = new();

    public bool DisableCompare { get; set; } = false;
    #endregion
}
