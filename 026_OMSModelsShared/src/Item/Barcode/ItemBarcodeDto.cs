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
    /// Returns the raw barcode text, which can be null, when the object is shown as a string.
    /// </summary>
    public override string ToString()
    {
        return Barcode;
    }
}
