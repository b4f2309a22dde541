/*
 * Builds the barcode print job for a transfer order.
 */
using System.Threading.Tasks;
using OMS.Domain.Models.TransferOrder;
using ZXing;

namespace OMS.ViewModels.TransferOrder.Edit;

public partial class TransferOrderEditViewModel
{
    /// <summary>
    /// Returns an already completed task whose print job sets only the requested barcode Format.
    /// </summary>
    protected Task<BasePrintJobModel> CreatePrintModelForPrintBarcodeAsync(TransferOrderModel model,
        BarcodeFormat barcodeFormat)
    {
        return Task.FromResult<BasePrintJobModel>(new PrintJobTransferOrderModel
        {
            Format = barcodeFormat
        });
    }
}
