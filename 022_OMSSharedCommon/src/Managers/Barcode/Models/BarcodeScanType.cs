namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// Read by the scan window, not declared in the first commit: what a barcode lookup looks for.
/// </summary>
public enum BarcodeScanType
{
    Products = 0,
}
