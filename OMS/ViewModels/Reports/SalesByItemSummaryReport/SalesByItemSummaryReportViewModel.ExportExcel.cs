using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace OMS.ViewModels.Reports.SalesByItemSummaryReport;

public partial class SalesByItemSummaryReportViewModel
{
    private Task ExportExcel() =>
        SaveExcelExport("Sales By Item Summary Report", () => _reportService.BuildSalesByItemSummaryExcelReport(Filter));

    private Task ExportExcelGroupedByDateType() =>
        SaveExcelExport("Sales By Item Summary Report", () => _reportService.BuildSalesByItemSummaryGroupedExcelReport(Filter));

    private Task ExportSalesByItemSummaryGroupedByCustomerExcel() =>
        SaveExcelExport("Sales By Item Summary By Customer Report",
            () => _reportService.BuildSalesByItemSummaryGroupedByCustomerExcelReport(Filter));

    /// <summary>
    /// Saves the server's Excel export of the report for the last applied Filter to a file the user
    /// picks. Nothing is requested when the dialog is cancelled.
    /// </summary>
    private async Task SaveExcelExport(string fileName, Func<Task<Stream>> export)
    {
        var saveDialog = new SaveFileDialog()
        {
            FileName = fileName,
            DefaultExt = ".xlsx",
            Filter = "Excel files|*.xlsx"
        };

        if (saveDialog.ShowDialog() != true)
        {
            return;
        }

        // FileMode.Create overwrites an existing file at the chosen path.
        await using (var stream = await export())
        await using (var fs = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.Write))
        {
            await stream.CopyToAsync(fs);
        }
    }
}
