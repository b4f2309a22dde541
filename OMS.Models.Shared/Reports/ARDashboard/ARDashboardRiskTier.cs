/*
 * Risk tiers for the AR dashboard, numbered 0 to 3 from Low to Critical so they sort by severity.
 * Each tier has the same text as its Name and its Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Reports.ARDashboard;

public enum ARDashboardRiskTier
{
    [Description("Low"),
     Name("Low")]
    Low = 0,

    [Description("Medium"),
     Name("Medium")]
    Medium = 1,

    [Description("High"),
     Name("High")]
    High = 2,

    [Description("Critical"),
     Name("Critical")]
    Critical = 3,
}
