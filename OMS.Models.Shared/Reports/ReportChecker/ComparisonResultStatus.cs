/*
 * Result of a report check comparison, with a display label and hex color for each status.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Reports.ReportChecker;

public enum ComparisonResultStatus
{
    /// <summary>
    /// Zero value, with no label or color attached.
    /// </summary>
    Default,
    [Description("Success"), StatusColor("#4CAF50")]
    Equal,
    [Description("Failed"), StatusColor("#F44336")]
    NotEqual,
    [Description("Not Applicable"), StatusColor("#757575")]
    NotApplicable
}
