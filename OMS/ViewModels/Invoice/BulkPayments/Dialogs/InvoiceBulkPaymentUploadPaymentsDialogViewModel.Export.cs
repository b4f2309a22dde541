using System.IO;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.BulkPayments.Dialogs;

/// <summary>
/// The Export command of the upload payments dialog, for its caller (ExportCommand), in
/// the form of the list screens' Excel export.
/// </summary>
public partial class InvoiceBulkPaymentUploadPaymentsDialogViewModel
{
    /// <summary>
    /// Saves the server's report of the uploaded payments (the rows as returned by the upload,
    /// with their error flags) to an Excel file the user picks. Cancelling the file dialog does
    /// nothing.
    /// </summary>
    private async Task Export()
    {
        if (_inputModel?.Payments is null)
        {
            return;
        }

        var dlg = _dialogHelper.ShowExcelFileDialog("Upload Payments");
        if (dlg == null)
        {
            return;
        }

        Wait(true);
        try
        {
            await using var reportStream = await _paymentService.CreateUploadReport(_inputModel);
            await using var fileStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write);
            await reportStream.CopyToAsync(fileStream);
        }
        finally
        {
            Wait(false);
        }

        await _dialogHelper.ShowSuccessfullExcelFileExportMessage(dlg.FileName);
    }
}
