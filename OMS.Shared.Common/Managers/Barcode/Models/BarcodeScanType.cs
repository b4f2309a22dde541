namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// What a barcode lookup looks for.
/// </summary>
public enum BarcodeScanType
{
    Products = 0,
}
