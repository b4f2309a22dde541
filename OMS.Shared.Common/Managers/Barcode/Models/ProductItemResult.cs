namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// The product the barcode lookup dialog returns for an item. Its caller, the item
/// barcode editor, copies the non-empty fields into the item; Image is the URL of the
/// product picture.
/// </summary>
public class ProductItemResult
{
    /// <summary>
    /// The barcode the product was looked up by.
    /// </summary>
    public string Barcode { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Brand { get; set; }

    public string Category { get; set; }

    public string Image { get; set; }

    /// <summary>
    /// The UPC the lookup read; InputText is the raw text decoded from the barcode.
    /// </summary>
    public string Upc { get; set; }

    public string InputText { get; set; }

    /// <summary>
    /// The item, purchase order line, unit quantity and inventory location the product was
    /// matched to, when it was.
    /// </summary>
    public long? ItemId { get; set; }

    public long? PoDetailId { get; set; }

    public decimal? UnitQty { get; set; }

    public ProductItemLocation InventoryLocation { get; set; }
}
