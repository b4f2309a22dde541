/*
 * Declares forty-seven settings items, one per upload-sheet column, each a
 * FormBuilderSettingsItemModel with a caption from DescriptionAttribute. Property order runs from
 * identifiers and naming through classification, vendor, stock flags and sync options, then costs
 * and price levels, tax, per-unit and case dimensions, case rules, item type and accounts, and
 * ends with the tracking flags. The class has no logic of its own. Anything shared comes from
 * FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Columns of the item upload sheet, one settings item per column.
/// </summary>
public class ItemUploadFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Property names use Pascal case (Upc, Sku) while the captions keep upper-case abbreviations,
    /// so the reflected name and the displayed text differ in casing.
    /// </summary>
    [Description("UPC")]
    public FormBuilderSettingsItemModel Upc { get; set; }

    [Description("SKU")]
    public FormBuilderSettingsItemModel Sku { get; set; }

    [Description("Image Link")]
    public FormBuilderSettingsItemModel ImageLink { get; set; }

    [Description("Parent Item")]
    public FormBuilderSettingsItemModel ParentItem { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel ItemName { get; set; }

    /// <summary>
    /// A property named Description does not clash with the attribute, because C# resolves
    /// attribute names as types.
    /// </summary>
    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Keywords")]
    public FormBuilderSettingsItemModel Keywords { get; set; }

    [Description("Item Class")]
    public FormBuilderSettingsItemModel ItemClass { get; set; }

    [Description("Orderable")]
    public FormBuilderSettingsItemModel Orderable { get; set; }

    [Description("Department")]
    public FormBuilderSettingsItemModel Department { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Category")]
    public FormBuilderSettingsItemModel Category { get; set; }

    /// <summary>
    /// Vendor Name and Mark Vendor As Preferred sit side by side but are independent items. Nothing
    /// in this class ties one to the other.
    /// </summary>
    [Description("Vendor Name")]
    public FormBuilderSettingsItemModel VendorName { get; set; }

    [Description("Mark Vendor As Preferred")]
    public FormBuilderSettingsItemModel MarkVendorAsPreferred { get; set; }

    /// <summary>
    /// This caption matches the purchase order and pick order quick view spelling, Manufacturer
    /// Part Number, rather than Manufacture Part Number used by the item receipt and sale order
    /// classes.
    /// </summary>
    [Description("Manufacturer Part Number")]
    public FormBuilderSettingsItemModel ManufacturerPartNumber { get; set; }

    [Description("Safety Stock")]
    public FormBuilderSettingsItemModel SafetyStock { get; set; }

    [Description("Stock Item")]
    public FormBuilderSettingsItemModel StockItem { get; set; }

    [Description("Create PO Request")]
    public FormBuilderSettingsItemModel CreatePoRequest { get; set; }

    /// <summary>
    /// Sync Item As and Replace On Sync are separate items, so the sync target and the replace
    /// option are configured apart.
    /// </summary>
    [Description("Sync Item As")]
    public FormBuilderSettingsItemModel SyncItemAs { get; set; }

    [Description("Replace On Sync")]
    public FormBuilderSettingsItemModel ReplaceOnSync { get; set; }

    [Description("Is Drop Ship")]
    public FormBuilderSettingsItemModel IsDropShip { get; set; }

    [Description("Package")]
    public FormBuilderSettingsItemModel Package { get; set; }

    [Description("Raw Material")]
    public FormBuilderSettingsItemModel RawMaterial { get; set; }

    /// <summary>
    /// Order, item and list cost and MSRP come first, then price levels lettered A to C. Each
    /// letter is its own property, so another level would need another property and caption here.
    /// </summary>
    [Description("Order Cost")]
    public FormBuilderSettingsItemModel OrderCost { get; set; }

    [Description("Item Cost")]
    public FormBuilderSettingsItemModel ItemCost { get; set; }

    [Description("List Cost")]
    public FormBuilderSettingsItemModel ListCost { get; set; }

    [Description("MSRP")]
    public FormBuilderSettingsItemModel MSRP { get; set; }

    [Description("Price Level A")]
    public FormBuilderSettingsItemModel PriceLevelA { get; set; }

    [Description("Price Level B")]
    public FormBuilderSettingsItemModel PriceLevelB { get; set; }

    [Description("Price Level C")]
    public FormBuilderSettingsItemModel PriceLevelC { get; set; }

    [Description("Tax Code")]
    public FormBuilderSettingsItemModel TaxCode { get; set; }

    /// <summary>
    /// Per-unit weight and dimensions are declared apart from the case dimensions that follow, so
    /// unit and case values occupy different columns.
    /// </summary>
    [Description("Weight Per Unit")]
    public FormBuilderSettingsItemModel WeightPerUnit { get; set; }

    [Description("Length Per Unit")]
    public FormBuilderSettingsItemModel LengthPerUnit { get; set; }

    [Description("Width Per Unit")]
    public FormBuilderSettingsItemModel WidthPerUnit { get; set; }

    [Description("Height Per Unit")]
    public FormBuilderSettingsItemModel HeightPerUnit { get; set; }

    [Description("Case Length")]
    public FormBuilderSettingsItemModel CaseLength { get; set; }

    [Description("Case Width")]
    public FormBuilderSettingsItemModel CaseWidth { get; set; }

    [Description("Case Height")]
    public FormBuilderSettingsItemModel CaseHeight { get; set; }

    [Description("Case Weight")]
    public FormBuilderSettingsItemModel CaseWeight { get; set; }

    /// <summary>
    /// The two case-rule flags are independent items. This class does not make one exclude the
    /// other.
    /// </summary>
    [Description("Is Default Case Rule")]
    public FormBuilderSettingsItemModel IsDefaultCaseRule { get; set; }

    [Description("Roundup Case Rule")]
    public FormBuilderSettingsItemModel RoundupCaseRule { get; set; }

    [Description("Item Type")]
    public FormBuilderSettingsItemModel ItemType { get; set; }

    /// <summary>
    /// Income, COGS and asset accounts are three independent items. The COGS caption keeps its
    /// abbreviation in upper case while the property is CogsAccount.
    /// </summary>
    [Description("Income Account")]
    public FormBuilderSettingsItemModel IncomeAccount { get; set; }

    [Description("COGS Account")]
    public FormBuilderSettingsItemModel CogsAccount { get; set; }

    [Description("Asset Account")]
    public FormBuilderSettingsItemModel AssetAccount { get; set; }

    /// <summary>
    /// Serialized Item and Lot Numbered are separate flags in separate columns.
    /// </summary>
    [Description("Serialized Item")]
    public FormBuilderSettingsItemModel SerializedItem { get; set; }

    [Description("Lot Numbered")]
    public FormBuilderSettingsItemModel LotNumbered { get; set; }
}
