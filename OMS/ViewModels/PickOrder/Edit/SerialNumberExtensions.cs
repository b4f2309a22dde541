namespace OMS.ViewModels.PickOrder.Edit;

/// <summary>
/// Helpers for the serial numbers scanned on order lines.
/// </summary>
public static class SerialNumberExtensions
{
    /// <summary>
    /// The serial number a scanned barcode stands for: the scan without the blanks and line breaks a
    /// scanner adds around it; null for an empty scan.
    /// </summary>
    public static string ProcessScanBarcode(string barcode)
    {
        var serialNumber = barcode?.Trim();
        return string.IsNullOrEmpty(serialNumber) ? null : serialNumber;
    }
}
