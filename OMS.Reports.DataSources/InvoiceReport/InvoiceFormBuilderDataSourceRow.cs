/*
 * Extends the item packaging form builder settings with the invoice line table layout. For most
 * columns it pairs a header caption, which starts with a default text, with a flag that decides
 * whether the column is shown. Only the class carries the highlight attribute; none of these
 * members does.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InvoiceReport;

[HighlightedClass]
public class InvoiceFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
{
    /// <summary>
    /// LineNumberName is the only non-nullable caption, and the line number column is the only
    /// column shown by default. Every other Show...Column flag starts false.
    /// </summary>
    public string LineNumberName { get; set; } = "Line #";

    public bool ShowLineNumberColumn { get; set; } = true;

    public string? ImageName { get; set; } = "Image";

    public bool ShowImageColumn { get; set; }

    public string? ItemName { get; set; } = "Item";

    public bool ShowItemColumn { get; set; }

    public string? SkuName { get; set; } = "SKU";

    public bool ShowSkuColumn { get; set; }

    /// <summary>
    /// Unlike the column flags, the sale order item status starts shown.
    /// </summary>
    public bool ShowSaleOrderItemStatus { get; set; } = true;

    public string? ManufacturePartNumberName { get; set; } = "MPN";

    public bool ShowManufacturePartNumberColumn { get; set; }

    public string? CategoryName { get; set; } = "Category";

    public bool ShowCategoryColumn { get; set; }

    public string? DescriptionName { get; set; } = "Description";

    public bool ShowDescriptionColumn { get; set; }

    public string? QtyName { get; set; } = "Qty";

    public bool ShowQtyColumn { get; set; }

    public string? OrderedName { get; set; } = "Ordered";

    public bool ShowOrderedColumn { get; set; }

    public string? ShippedName { get; set; } = "Shipped";

    public bool ShowShippedColumn { get; set; }

    public string? UomName { get; set; } = "UOM";

    public bool ShowUomColumn { get; set; }

    public string? PriceName { get; set; } = "Price";

    public bool ShowPriceColumn { get; set; }

    public string? DiscountName { get; set; } = "Discount";

    public bool ShowDiscountColumn { get; set; }

    public string? AmountName { get; set; } = "Amount";

    public bool ShowAmountColumn { get; set; }

    public string? BoxesName { get; set; } = "Boxes";

    public bool ShowBoxesColumn { get; set; }

    public string? PalletsName { get; set; } = "Pallets";

    public bool ShowPalletsColumn { get; set; }

    /// <summary>
    /// ShowItemBarcode, ShowShippingZone and ShowDepositDue are flags without a caption, and all
    /// three start false.
    /// </summary>
    public bool ShowItemBarcode { get; set; }

    public bool ShowShippingZone { get; set; }

    public bool ShowDepositDue { get; set; }

    /// <summary>
    /// Holds a column caption as text. Its default equals LineNumberName's default, so renaming
    /// that caption leaves this value no longer matching it.
    /// </summary>
    public string? PutCustomColumnsAfter { get; set; } = "Line #";
}
