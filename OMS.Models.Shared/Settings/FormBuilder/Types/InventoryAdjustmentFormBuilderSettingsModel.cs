/*
 * Holds the settings of the two inventory adjustment columns, lot number and quantity difference,
 * each labelled by a Description attribute.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Columns of the inventory adjustment screen.
/// </summary>
public class InventoryAdjustmentFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Qty Difference")]
    public FormBuilderSettingsItemModel QtyDifference { get; set; }
}
