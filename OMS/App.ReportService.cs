using OMS.Schedule.Helpers.Report;
using OMS.ViewModels.Core.Locators;

namespace OMS
{
    public partial class App
    {
        /// <summary>
        /// The order report service, resolved from the container on each use.
        /// </summary>
        public static OrderReportService ReportService => DependencyLocatorBase.DependencyContainer.Resolve<OrderReportService>();
    }
}
