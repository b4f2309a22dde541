/*
 * Dashboard block kinds with display descriptions.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dashboard;

public enum DashboardBlockType
{
    [Description("Revenue")]
    Revenue = 0,

    [Description("Open Sales Orders")]
    OpenSO = 1,

    [Description("Sales Orders Stats")]
    SOStats = 2,

    [Description("KPIs")]
    KPIs = 3,

    [Description("Revenue by Brand")]
    BrandRevenue = 4,

    [Description("Open Draft Sales orders")]
    OpenDraftSO = 5,

    [Description("A/R Aging Summary")]
    ArAgingSummary = 6,

    /// <summary>
    /// TotalRevenueCost is 11, not 7, leaving 7 to 10 unassigned, so the stored numbers are not
    /// contiguous.
    /// </summary>
    [Description("Total Revenue Cost")]
    TotalRevenueCost = 11,
}
