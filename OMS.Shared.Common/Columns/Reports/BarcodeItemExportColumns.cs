/*
 * Three constant holders for barcode exports: column header texts, a line-type value and base file
 * names. The file-scoped namespace covers all three classes. Unlike most column sets here, the
 * header class has no TableKey.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class BarcodeItemExportColumns
{
    public const string DocumentType = "Document Type";
    public const string DocumentNumber = "Document Number";
    public const string SourceNumber = "Source Number";
    public const string Sku = "SKU";
    public const string ItemName = "Item Name";
    public const string Description = "Description";
    public const string Qty = "Qty";
    public const string UnitOfMeasure = "UOM";
    public const string Barcode = "Barcode";
    public const string LineType = "Line Type";
    public const string ParentItemName = "Parent Item";
    public const string Department = "Department";
    public const string Brand = "Brand";
    public const string Category = "Category";
    public const string ItemClass = "Item Class";
    public const string Color = "Color";
    public const string Size = "Size";
    /// <summary>
    /// The header "MP#" has no space, while the archive item upload set uses "MP #". An exact
    /// string match treats the two as different.
    /// </summary>
    public const string ManufacturerPartNumber = "MP#";
}

public class BarcodeItemExportLineTypes
{
    /// <summary>
    /// nameof yields the literal "Component", so renaming this field also changes the value it
    /// holds.
    /// </summary>
    public const string Component = nameof(Component);
}

public class BarcodesExportBaseFileNameConstants
{
    /// <summary>
    /// File name bases use underscores instead of spaces. Each one, for example
    /// "Items_Item_Barcodes", ends with the DocumentSuffix text "Item_Barcodes".
    /// </summary>
    public const string ItemList = "Items_Item_Barcodes";
    public const string SaleOrderList = "Sale_Orders_Item_Barcodes";
    public const string PurchaseOrderList = "Purchase_Orders_Item_Barcodes";
    public const string ProductionRequestList = "Production_Requests_Item_Barcodes";
    public const string ProductionList = "Production_Item_Barcodes";
    public const string AssemblyOrderList = "Assembly_Orders_Item_Barcodes";
    public const string AssemblyOrder = "Assembly_Order_Item_Barcodes";
    public const string ItemReceiptList = "Item_Receipts_Item_Barcodes";
    public const string DocumentSuffix = "Item_Barcodes";
}
