/*
 * Declares nine captions for the pallet and lot dialog, each a FormBuilderSettingsItemModel
 * labeled through DescriptionAttribute. The class holds no logic.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Captions of the manage pallets/lots dialog.
/// </summary>
public class ManagePalletLotFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// The escaped backslash gives the runtime caption Manage Pallets\Lots with one backslash. The
    /// property name puts Lot before Pallet, the reverse of the caption.
    /// </summary>
    [Description("Manage Pallets\\Lots")]
    public FormBuilderSettingsItemModel ManageLotPalletTitle { get; set; }

    /// <summary>
    /// The three Header items are separate from the Qty, Pallet, Location, Lot Number and
    /// Expiration Date items below. A heading and a row caption with similar wording are therefore
    /// configured independently.
    /// </summary>
    [Description("Item Name Header")]
    public FormBuilderSettingsItemModel ItemNameHeader { get; set; }

    [Description("Qty Header")]
    public FormBuilderSettingsItemModel QtyHeader { get; set; }

    [Description("Lot Pallet Header")]
    public FormBuilderSettingsItemModel LotPalletHeader { get; set; }

    [Description("Qty")]
    public FormBuilderSettingsItemModel Qty { get; set; }

    [Description("Pallet")]
    public FormBuilderSettingsItemModel Pallet { get; set; }

    [Description("Location")]
    public FormBuilderSettingsItemModel Location { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Expiration Date")]
    public FormBuilderSettingsItemModel ExpirationDate { get; set; }
}
