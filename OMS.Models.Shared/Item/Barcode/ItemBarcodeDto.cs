using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Barcode;

/// <summary>
/// Qty and ItemQty are both nullable, so either one can be absent.
/// </summary>
public class ItemBarcodeDto : BaseDto
{
    public long? ItemId { get; set; }
    public string Barcode { get; set; }
    public bool IsDefault { get; set; }
    public bool DefaultForPrint { get; set; }
    public decimal? Qty { get; set; }
    public decimal? ItemQty { get; set; }
    public bool IsSku { get; set; }
    public DateTime? UpdateDate { get; set; }
    /// <summary>
    /// A Guid that is not set defaults to Guid.Empty.
    /// </summary>
    public Guid UniqueIdentifier { get; set; }

    public bool CreateInOtherSystems { get; set; }

    /// <summary>
    /// What the barcode is scanned for: a single unit or a whole case.
    /// </summary>
    public OMS.Shared.Common.Enums.Item.ItemBarcodePurposeType PurposeType { get; set; }

    /// <summary>
    /// How many base units one scan of the barcode counts for.
    /// </summary>
    public decimal? Conversion { get; set; }

    /// <summary>
    /// The scan state of the barcode on an order line: what was scanned, in which unit, and the
    /// line's case pack.
    /// </summary>
    public decimal? ScannedQty { get; set; }
    public decimal? QtyCasePack { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string UnitOfMeasureName { get; set; }

    /// <summary>
    /// Returns the raw barcode text, which can be null, when the object is shown as a string.
    /// </summary>
    public override string ToString()
    {
        return Barcode;
    }
}
