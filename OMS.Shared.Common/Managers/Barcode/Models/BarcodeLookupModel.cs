namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// What the barcode lookup reads (the stored snapshot) and what it looks for.
/// </summary>
public class BarcodeLookupModel
{
    /// <summary>
    /// The stored file (snapshot) the barcode is read from.
    /// </summary>
    public long? InputId { get; set; }

    public BarcodeScanType LookupType { get; set; }
}
