using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace OMS.ViewModels.Reports;

public partial class ItemNotReservedQtyViewModel
{
    /// <summary>
    /// Saves the server's Excel export of the report for the last applied Filter to a file the user
    /// picks. Nothing is requested when the dialog is cancelled.
    /// </summary>
    private async Task ExportExcel()
    {
        var saveDialog = new SaveFileDialog()
        {
            FileName = "Item Not Reserved Qty Report",
            DefaultExt = ".xlsx",
            Filter = "Excel files|*.xlsx"
        };

        if (saveDialog.ShowDialog() != true)
        {
            return;
        }

        // FileMode.Create overwrites an existing file at the chosen path.
        await using (var stream = await _reportService.BuildItemNotReservedQtyExcelReport(Filter))
        await using (var fs = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.Write))
        {
            await stream.CopyToAsync(fs);
        }
    }
}
