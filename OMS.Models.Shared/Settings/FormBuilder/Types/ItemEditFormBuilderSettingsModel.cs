/*
 * Describes the fields of the item edit screen as FormBuilderSettingsItemModel properties, each
 * with a Description attribute for its text. The class has no logic and inherits anything shared
 * from FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields of the item edit screen, one settings item per field.
/// </summary>
public class ItemEditFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Item Link")]
    public FormBuilderSettingsItemModel ItemLink { get; set; }

    /// <summary>
    /// The property SKU and its Description match exactly, unlike the invoice model's Sku.
    /// </summary>
    [Description("SKU")]
    public FormBuilderSettingsItemModel SKU { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel ItemName { get; set; }

    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    /// <summary>
    /// This text says "Manufacturer Part Number", which differs from the invoice model's
    /// "Manufacture Part Number".
    /// </summary>
    [Description("Manufacturer Part Number")]
    public FormBuilderSettingsItemModel ManufacturerPartNumber { get; set; }

    [Description("Item Class")]
    public FormBuilderSettingsItemModel ItemClass { get; set; }

    [Description("Department")]
    public FormBuilderSettingsItemModel Department { get; set; }

    [Description("Category")]
    public FormBuilderSettingsItemModel Category { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Safety Stock")]
    public FormBuilderSettingsItemModel SafetyStock { get; set; }

    /// <summary>
    /// Each price level is its own property, so another level would need a new property and
    /// Description.
    /// </summary>
    [Description("Price Level A")]
    public FormBuilderSettingsItemModel PriceLevelA { get; set; }

    [Description("Price Level B")]
    public FormBuilderSettingsItemModel PriceLevelB { get; set; }

    [Description("Price Level C")]
    public FormBuilderSettingsItemModel PriceLevelC { get; set; }
}
