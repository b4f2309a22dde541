/*
 * Pairs a report type with a single pass or fail flag.
 */
using OMS.Shared.Common.Enums.Reports.ReportChecker;

namespace OMS.ViewModels.Reports.ReportChecker.Models;

public class ReportCheckerItemModel
{
    public ReportCheckerTypes Actual { get; set; }

    public bool IsGood { get; set; }
}
