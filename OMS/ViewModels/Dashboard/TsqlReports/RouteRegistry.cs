using System;

namespace OMS.ViewModels.Dashboard
{
    /// <summary>
    /// The report runners the dashboard opens, by route: each route is the type the container
    /// builds for it.
    /// </summary>
    public static class RouteRegistry
    {
        public static class TsqlReports
        {
            public static readonly Type OmsSalesDashboardDetails = typeof(SalesDashboardDetailsReportViewModel);
        }
    }
}
