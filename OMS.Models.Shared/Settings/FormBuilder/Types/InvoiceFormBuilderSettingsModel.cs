/*
 * Describes the invoice form as one FormBuilderSettingsItemModel per field or item column, each
 * with a Description attribute for its text. This is the largest of these models here and holds
 * configuration only. The same field names in other classes, such as Store or Discount, are
 * separate settings that do not affect these. Shared members come from
 * FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields and item columns of the invoice form and its PDF.
/// </summary>
public class InvoiceFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Store and AllocationStore repeat the texts used by the customer credit model, but they
    /// belong to this class alone.
    /// </summary>
    [Description("Store")]
    public FormBuilderSettingsItemModel Store { get; set; }

    [Description("Allocation Store")]
    public FormBuilderSettingsItemModel AllocationStore { get; set; }

    [Description("Shipping Zone")]
    public FormBuilderSettingsItemModel ShippingZone { get; set; }

    [Description("Deposit Due")]
    public FormBuilderSettingsItemModel DepositDue { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Item")]
    public FormBuilderSettingsItemModel Item { get; set; }

    /// <summary>
    /// The property is spelled Sku, while its Description uses SKU.
    /// </summary>
    [Description("SKU")]
    public FormBuilderSettingsItemModel Sku { get; set; }

    [Description("Sale Order Item Status")]
    public FormBuilderSettingsItemModel SaleOrderItemStatus { get; set; }

    /// <summary>
    /// The text here reads "Manufacture Part Number", while the item edit model's similar field
    /// reads "Manufacturer Part Number"; the two classes do not share labels.
    /// </summary>
    [Description("Manufacture Part Number")]
    public FormBuilderSettingsItemModel ManufacturePartNumber { get; set; }

    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Category")]
    public FormBuilderSettingsItemModel Category { get; set; }

    /// <summary>
    /// Qty, Ordered and Shipped are three separate columns, and ReturnedQty below is a fourth; none
    /// of them is tied to another here.
    /// </summary>
    [Description("Qty")]
    public FormBuilderSettingsItemModel Qty { get; set; }

    [Description("Returned Qty")]
    public FormBuilderSettingsItemModel ReturnedQty { get; set; }

    [Description("Ordered")]
    public FormBuilderSettingsItemModel Ordered { get; set; }

    [Description("Shipped")]
    public FormBuilderSettingsItemModel Shipped { get; set; }

    [Description("UOM")]
    public FormBuilderSettingsItemModel UOM { get; set; }

    [Description("Item Cost")]
    public FormBuilderSettingsItemModel ItemCost { get; set; }

    [Description("Total Cost")]
    public FormBuilderSettingsItemModel TotalCost { get; set; }

    [Description("Price")]
    public FormBuilderSettingsItemModel Price { get; set; }

    [Description("Discount")]
    public FormBuilderSettingsItemModel Discount { get; set; }

    [Description("Amount")]
    public FormBuilderSettingsItemModel Amount { get; set; }

    /// <summary>
    /// Boxes and Pallets are independent settings.
    /// </summary>
    [Description("Boxes")]
    public FormBuilderSettingsItemModel Boxes { get; set; }

    [Description("Pallets")]
    public FormBuilderSettingsItemModel Pallets { get; set; }

    /// <summary>
    /// Tax and TaxAmount are distinct entries, so one can be set up without the other.
    /// </summary>
    [Description("Tax")]
    public FormBuilderSettingsItemModel Tax { get; set; }

    [Description("Tax Amount")]
    public FormBuilderSettingsItemModel TaxAmount { get; set; }

    [Description("Sale Order Number")]
    public FormBuilderSettingsItemModel SaleOrderNumber { get; set; }

    [Description("Consignment")]
    public FormBuilderSettingsItemModel Consignment { get; set; }

    [Description("User Tasks")]
    public FormBuilderSettingsItemModel UserTasks { get; set; }

    /// <summary>
    /// ItemBarcode is the last column setting; a new column means adding a property with its own
    /// Description.
    /// </summary>
    [Description("Item Barcode")]
    public FormBuilderSettingsItemModel ItemBarcode { get; set; }
}
