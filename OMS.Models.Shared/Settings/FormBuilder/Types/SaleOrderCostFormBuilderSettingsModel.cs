/*
 * Declares twenty-four cost view columns, each a FormBuilderSettingsItemModel with a
 * DescriptionAttribute caption. They run from item identity through stock and quantity, then the
 * cost breakdown, sale price and discount, and end with net results and channel. The class defines
 * no calculation among them.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Columns of the sale order cost (profit and loss) view.
/// </summary>
public class SaleOrderCostFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// UPC keeps upper case in its property name while Uom below uses mixed case. Both captions are
    /// upper case, so name and caption differ in casing only for Uom.
    /// </summary>
    [Description("UPC")]
    public FormBuilderSettingsItemModel UPC { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Item")]
    public FormBuilderSettingsItemModel Item { get; set; }

    /// <summary>
    /// A property named Description does not clash with the attribute, because attribute names
    /// resolve as types in C#.
    /// </summary>
    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Available")]
    public FormBuilderSettingsItemModel Available { get; set; }

    [Description("Qty")]
    public FormBuilderSettingsItemModel Qty { get; set; }

    [Description("UOM")]
    public FormBuilderSettingsItemModel Uom { get; set; }

    [Description("Settings")]
    public FormBuilderSettingsItemModel Settings { get; set; }

    [Description("Status")]
    public FormBuilderSettingsItemModel Status { get; set; }

    /// <summary>
    /// Est Cost, Cost Diff and Actual Cost are separate columns. No formula in this class links
    /// them.
    /// </summary>
    [Description("Est Cost")]
    public FormBuilderSettingsItemModel EstCost { get; set; }

    [Description("Cost Diff")]
    public FormBuilderSettingsItemModel CostDiff { get; set; }

    [Description("Actual Cost")]
    public FormBuilderSettingsItemModel ActualCost { get; set; }

    /// <summary>
    /// Item cost, other expense, commission, total cost per unit and total cost each get an
    /// independent settings item.
    /// </summary>
    [Description("Item Cost")]
    public FormBuilderSettingsItemModel ItemCost { get; set; }

    [Description("Other Expense")]
    public FormBuilderSettingsItemModel OtherExpense { get; set; }

    [Description("Commission")]
    public FormBuilderSettingsItemModel Commission { get; set; }

    [Description("Total Cost Per Unit")]
    public FormBuilderSettingsItemModel TotalCostPerUnit { get; set; }

    [Description("Total Cost")]
    public FormBuilderSettingsItemModel TotalCost { get; set; }

    /// <summary>
    /// Sale price, discount and net figures are declared as plain settings items, and this class
    /// defines no arithmetic among them.
    /// </summary>
    [Description("Sale Price")]
    public FormBuilderSettingsItemModel SalePrice { get; set; }

    [Description("Discount Percent")]
    public FormBuilderSettingsItemModel DiscountPercent { get; set; }

    [Description("Total Sale Price")]
    public FormBuilderSettingsItemModel TotalSalePrice { get; set; }

    [Description("Net Percent")]
    public FormBuilderSettingsItemModel NetPercent { get; set; }

    [Description("Net Dollar")]
    public FormBuilderSettingsItemModel NetDollar { get; set; }

    [Description("Total Net Dollar")]
    public FormBuilderSettingsItemModel TotalNetDollar { get; set; }

    [Description("Channel")]
    public FormBuilderSettingsItemModel Channel { get; set; }
}
