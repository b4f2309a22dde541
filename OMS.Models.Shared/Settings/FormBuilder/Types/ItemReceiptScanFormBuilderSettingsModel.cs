/*
 * Declares eight scan-screen fields, each a FormBuilderSettingsItemModel captioned through
 * DescriptionAttribute. The class holds data only, and its other members come from
 * FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields of the item receipt scan screen; their Locked flags decide which fields keyboard flow skips.
/// </summary>
public class ItemReceiptScanFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Scan Pallet")]
    public FormBuilderSettingsItemModel ScanPallet { get; set; }

    /// <summary>
    /// Pieces, units and cases are separate settings items, so each can be configured without the
    /// others.
    /// </summary>
    [Description("Pieces Per Unit")]
    public FormBuilderSettingsItemModel PiecesPerUnit { get; set; }

    [Description("Unit Per Case")]
    public FormBuilderSettingsItemModel UnitPerCase { get; set; }

    [Description("Total Cases")]
    public FormBuilderSettingsItemModel TotalCases { get; set; }

    /// <summary>
    /// Length, Width, Height and Item Weight are four independent settings items, configured one by
    /// one.
    /// </summary>
    [Description("Length")]
    public FormBuilderSettingsItemModel Length { get; set; }

    [Description("Width")]
    public FormBuilderSettingsItemModel Width { get; set; }

    [Description("Height")]
    public FormBuilderSettingsItemModel Height { get; set; }

    [Description("Item Weight")]
    public FormBuilderSettingsItemModel ItemWeight { get; set; }
}
