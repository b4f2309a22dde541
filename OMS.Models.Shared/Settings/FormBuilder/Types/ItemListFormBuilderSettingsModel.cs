/*
 * Describes the columns of the item list screen as FormBuilderSettingsItemModel properties, each
 * with a Description attribute for its text. The properties fall into identity columns (SKU, name,
 * class, brand), stock quantities (received, in stock, allocated, available, production,
 * incoming), prices and costs, and a few remaining columns. The class stores only how each column
 * is configured, never the quantities or amounts. Shared members come from
 * FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Columns of the item list screen; each property is one column and its Description is the caption it gets when the stored settings have none.
/// </summary>
public class ItemListFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// The properties have no initializer, so each holds its type's default until the settings are
    /// filled in.
    /// </summary>
    [Description("SKU")]
    public FormBuilderSettingsItemModel SKU { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Name")]
    public FormBuilderSettingsItemModel Name { get; set; }

    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    /// <summary>
    /// The Description "MP Number" keeps the same letters as the property MPNumber, with a space
    /// added.
    /// </summary>
    [Description("MP Number")]
    public FormBuilderSettingsItemModel MPNumber { get; set; }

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

    [Description("Dropship")]
    public FormBuilderSettingsItemModel Dropship { get; set; }

    [Description("Received")]
    public FormBuilderSettingsItemModel Received { get; set; }

    [Description("Sold Qty")]
    public FormBuilderSettingsItemModel SoldQty { get; set; }

    /// <summary>
    /// InStock and NegativeStock are separate columns, and each is configured on its own.
    /// </summary>
    [Description("In Stock")]
    public FormBuilderSettingsItemModel InStock { get; set; }

    [Description("Negative Stock")]
    public FormBuilderSettingsItemModel NegativeStock { get; set; }

    /// <summary>
    /// Allocated, Available and NotReserved are three independent column settings; no stock figure
    /// is calculated here.
    /// </summary>
    [Description("Allocated")]
    public FormBuilderSettingsItemModel Allocated { get; set; }

    [Description("Available")]
    public FormBuilderSettingsItemModel Available { get; set; }

    [Description("Not Reserved")]
    public FormBuilderSettingsItemModel NotReserved { get; set; }

    /// <summary>
    /// The text "SO Draft Qty" keeps the upper-case letters that the property SoDraftQty writes in
    /// mixed case.
    /// </summary>
    [Description("SO Draft Qty")]
    public FormBuilderSettingsItemModel SoDraftQty { get; set; }

    /// <summary>
    /// InProduction, PendingProduction and ProducedQty are separate entries.
    /// </summary>
    [Description("In Production")]
    public FormBuilderSettingsItemModel InProduction { get; set; }

    [Description("Pending Production")]
    public FormBuilderSettingsItemModel PendingProduction { get; set; }

    [Description("Produced Qty")]
    public FormBuilderSettingsItemModel ProducedQty { get; set; }

    [Description("Date Created")]
    public FormBuilderSettingsItemModel DateCreated { get; set; }

    /// <summary>
    /// The Description repeats the property's letters with a space between them.
    /// </summary>
    [Description("Um Pc")]
    public FormBuilderSettingsItemModel UmPc { get; set; }

    /// <summary>
    /// IncomingPO and AvailableFromIncomingPO are two distinct columns, each configured separately.
    /// </summary>
    [Description("Incoming PO")]
    public FormBuilderSettingsItemModel IncomingPO { get; set; }

    [Description("Available From Incoming PO")]
    public FormBuilderSettingsItemModel AvailableFromIncomingPO { get; set; }

    [Description("SLT")]
    public FormBuilderSettingsItemModel SLT { get; set; }

    /// <summary>
    /// The casing differs from the SLT property above (AvailableFromSlt against SLT), while both
    /// texts use SLT.
    /// </summary>
    [Description("Available From SLT")]
    public FormBuilderSettingsItemModel AvailableFromSlt { get; set; }

    [Description("In Transit")]
    public FormBuilderSettingsItemModel InTransit { get; set; }

    /// <summary>
    /// These price level columns are separate from the same-named properties of the item edit
    /// model.
    /// </summary>
    [Description("Price Level A")]
    public FormBuilderSettingsItemModel PriceLevelA { get; set; }

    [Description("Price Level B")]
    public FormBuilderSettingsItemModel PriceLevelB { get; set; }

    [Description("Price Level C")]
    public FormBuilderSettingsItemModel PriceLevelC { get; set; }

    /// <summary>
    /// AvgPrice, LastCost, LastLandedCost, AvgCOGS, LandedCost and TotalCost are each independent
    /// cost or price columns.
    /// </summary>
    [Description("Avg Price")]
    public FormBuilderSettingsItemModel AvgPrice { get; set; }

    [Description("Last Cost")]
    public FormBuilderSettingsItemModel LastCost { get; set; }

    [Description("Last Landed Cost")]
    public FormBuilderSettingsItemModel LastLandedCost { get; set; }

    /// <summary>
    /// Total and TotalCost are different entries even though their texts overlap.
    /// </summary>
    [Description("Total")]
    public FormBuilderSettingsItemModel Total { get; set; }

    [Description("Avg COGS")]
    public FormBuilderSettingsItemModel AvgCOGS { get; set; }

    [Description("Landed Cost")]
    public FormBuilderSettingsItemModel LandedCost { get; set; }

    [Description("Total Cost")]
    public FormBuilderSettingsItemModel TotalCost { get; set; }

    [Description("MSRP")]
    public FormBuilderSettingsItemModel MSRP { get; set; }

    [Description("Percent")]
    public FormBuilderSettingsItemModel Percent { get; set; }

    [Description("Inv Value")]
    public FormBuilderSettingsItemModel InvValue { get; set; }

    [Description("Orderable")]
    public FormBuilderSettingsItemModel Orderable { get; set; }

    [Description("Channel")]
    public FormBuilderSettingsItemModel Channel { get; set; }

    /// <summary>
    /// LotNumber closes the list; a new column needs a new property with its own Description.
    /// </summary>
    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }
}
