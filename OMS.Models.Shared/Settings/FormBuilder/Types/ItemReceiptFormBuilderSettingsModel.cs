/*
 * Gives each of thirteen item receipt columns its own FormBuilderSettingsItemModel property, and a
 * DescriptionAttribute pairs each property name with a readable caption. The class holds data
 * only. Any further members come from FormBuilderSettingsBaseModel by inheritance.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Item columns of the item receipt form and its PDF.
/// </summary>
public class ItemReceiptFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel ItemName { get; set; }

    /// <summary>
    /// The caption spells Manufacture Part Number, while the upload, purchase order and pick order
    /// quick view classes use Manufacturer Part Number, so matching captions across forms treats
    /// them as different strings.
    /// </summary>
    [Description("Manufacture Part Number")]
    public FormBuilderSettingsItemModel ManufacturePartNumber { get; set; }

    /// <summary>
    /// The attribute still binds to DescriptionAttribute even though the property is named
    /// Description, because C# looks up attribute names as types only.
    /// </summary>
    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Location")]
    public FormBuilderSettingsItemModel Location { get; set; }

    [Description("UOM")]
    public FormBuilderSettingsItemModel UOM { get; set; }

    /// <summary>
    /// Ordered, received and damaged quantities are three separate settings items, each configured
    /// on its own.
    /// </summary>
    [Description("Ordered Qty")]
    public FormBuilderSettingsItemModel OrderedQty { get; set; }

    [Description("Received Qty")]
    public FormBuilderSettingsItemModel ReceivedQty { get; set; }

    [Description("Damaged Qty")]
    public FormBuilderSettingsItemModel DamagedQty { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Print Box Label")]
    public FormBuilderSettingsItemModel PrintBoxLabel { get; set; }
}
