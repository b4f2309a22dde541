using ZXing;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// A barcode print job: the barcode format the labels print in.
/// </summary>
public class BasePrintJobModel
{
    public BarcodeFormat Format { get; set; }
}

/// <summary>
/// The barcode print job of a transfer order.
/// </summary>
public class PrintJobTransferOrderModel : BasePrintJobModel
{
}
