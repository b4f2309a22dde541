using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dashboard;

/// <summary>
/// How a dashboard tile draws its revenue.
/// </summary>
public enum DashboardChartType
{
    [Description("Last 7 Days")]
    Last7Days = 0,
}
