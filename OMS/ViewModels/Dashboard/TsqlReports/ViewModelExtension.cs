using System;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard;

namespace OMS.Views.View.Extensions
{
    /// <summary>
    /// Runs the report runners named by RouteRegistry.
    /// </summary>
    public static class ViewModelExtension
    {
        /// <summary>
        /// Builds the runner of the route from the application container and hands it to the
        /// action.
        /// </summary>
        public static Task CreateAndInit<TViewModel>(Type route, Func<TViewModel, Task> action) where TViewModel : class
        {
            var viewModel = (TViewModel)DependencyLocatorBase.DependencyContainer.CurrentContainer.GetInstance(route);
            return action(viewModel);
        }

        public static Task RunExportToExcel(ITblSqlReportViewModel viewModel) => viewModel.ExportToExcel();

        public static Task RunExportToPdf(ITblSqlReportViewModel viewModel) => viewModel.ExportToPdf();
    }
}
