/*
 * Declares which header fields and line columns of the packing slip PDF printed with payment terms
 * can be configured, one FormBuilderSettingsItemModel per field. Each field carries a
 * DescriptionAttribute whose text is readable by reflection. No property has an initializer, so an
 * item stays null until it is set.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields of the packing slip PDF printed with payment terms.
/// </summary>
public class SaleOrderPackingSlipPaymentTermPdfSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Bill To")]
    public FormBuilderSettingsItemModel BillTo { get; set; }

    [Description("Ship To")]
    public FormBuilderSettingsItemModel ShipTo { get; set; }

    [Description("Date")]
    public FormBuilderSettingsItemModel Date { get; set; }

    [Description("Rep")]
    public FormBuilderSettingsItemModel Rep { get; set; }

    [Description("Customer PO")]
    public FormBuilderSettingsItemModel CustomerPO { get; set; }

    [Description("Terms")]
    public FormBuilderSettingsItemModel Terms { get; set; }

    [Description("Note")]
    public FormBuilderSettingsItemModel Note { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Image")]
    public FormBuilderSettingsItemModel Image { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel ItemName { get; set; }

    /// <summary>
    /// The attribute still resolves to DescriptionAttribute here, because C# looks up attribute
    /// names only among types and not among properties such as this one.
    /// </summary>
    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Qty")]
    public FormBuilderSettingsItemModel Qty { get; set; }

    /// <summary>
    /// This class spells the property Uom, while the ship order settings spell it UOM. Reflection
    /// lookups by name are case-sensitive by default, so each class must be addressed with its own
    /// spelling.
    /// </summary>
    [Description("UOM")]
    public FormBuilderSettingsItemModel Uom { get; set; }

    [Description("Rate")]
    public FormBuilderSettingsItemModel Rate { get; set; }

    [Description("Amount")]
    public FormBuilderSettingsItemModel Amount { get; set; }
}
