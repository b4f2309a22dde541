using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Reports.Client.Services;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Dashboard
{
    /// <summary>
    /// The sales dashboard details report: the server builds it from the dashboard's sales filter
    /// (DashboardSalesFilterModel), as an Excel or a PDF file saved where the user picks.
    /// </summary>
    public class SalesDashboardDetailsReportViewModel : ITblSqlReportViewModel
    {
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;

        public SalesDashboardDetailsReportViewModel(ReportDataSourceService reportService, DialogHelper dialogHelper)
        {
            _reportService = reportService;
            _dialogHelper = dialogHelper;
        }

        public TblSqlReportFilter Filter { get; } = new TblSqlReportFilter();

        public Task ExportToExcel() => Export("XLSX|*.xlsx", "xlsx", _reportService.BuildSalesDashboardExcelReport);

        public Task ExportToPdf() => Export("PDF|*.pdf", "pdf", _reportService.BuildSalesDashboardPdfReport);

        /// <summary>
        /// Nothing is built when the user cancels the file dialog; the saved file's folder is
        /// opened afterwards.
        /// </summary>
        private async Task Export(string fileFilter, string extension, Func<DashboardSalesFilterModel, Task<Stream>> build)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = $"Sales_Dashboard_{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.{extension}",
                Filter = fileFilter
            };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            var stream = await build(Filter.Get<DashboardSalesFilterModel>());
            await using (var fileStream = File.Create(saveFileDialog.FileName))
            {
                stream.Seek(0, SeekOrigin.Begin);
                await stream.CopyToAsync(fileStream);
            }

            _dialogHelper.OpenFolder(saveFileDialog.FileName, true);
        }
    }
}
