/*
 * Describes the customer credit form as one FormBuilderSettingsItemModel per field or item column,
 * each with a Description attribute for its text. The class holds settings only, with no logic and
 * no figures. Anything common to the form builder models comes from FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields and item columns of the customer credit form and its PDF.
/// </summary>
public class CustomerCreditFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Store")]
    public FormBuilderSettingsItemModel Store { get; set; }

    /// <summary>
    /// Store and AllocationStore are separate entries, so each of the two store fields is
    /// configured on its own.
    /// </summary>
    [Description("Allocation Store")]
    public FormBuilderSettingsItemModel AllocationStore { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Item")]
    public FormBuilderSettingsItemModel Item { get; set; }

    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Category")]
    public FormBuilderSettingsItemModel Category { get; set; }

    /// <summary>
    /// OriginalQty, PreviouslyReturned and ReturnQty are three independent settings; no quantity
    /// arithmetic happens in this class.
    /// </summary>
    [Description("Original Qty")]
    public FormBuilderSettingsItemModel OriginalQty { get; set; }

    [Description("Previously Returned")]
    public FormBuilderSettingsItemModel PreviouslyReturned { get; set; }

    [Description("Return Qty")]
    public FormBuilderSettingsItemModel ReturnQty { get; set; }

    [Description("Damaged")]
    public FormBuilderSettingsItemModel Damaged { get; set; }

    [Description("UOM")]
    public FormBuilderSettingsItemModel UOM { get; set; }

    /// <summary>
    /// ItemCost and TotalCost are separate entries and can be configured differently.
    /// </summary>
    [Description("Item Cost")]
    public FormBuilderSettingsItemModel ItemCost { get; set; }

    [Description("Total Cost")]
    public FormBuilderSettingsItemModel TotalCost { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Location")]
    public FormBuilderSettingsItemModel Location { get; set; }

    [Description("Price")]
    public FormBuilderSettingsItemModel Price { get; set; }

    [Description("Tax")]
    public FormBuilderSettingsItemModel Tax { get; set; }

    [Description("Amount")]
    public FormBuilderSettingsItemModel Amount { get; set; }

    /// <summary>
    /// ReturnOrderFormBuilderSettings also has Discount and RestockingFee, but there they are
    /// FormBuilderFieldSetting values in another class, so changing these properties does not
    /// change those.
    /// </summary>
    [Description("Discount")]
    public FormBuilderSettingsItemModel Discount { get; set; }

    [Description("Restocking Fee")]
    public FormBuilderSettingsItemModel RestockingFee { get; set; }
}
