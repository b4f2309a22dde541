/*
 * Declares the pallet-label form-builder settings: eight display items, each labelled through a
 * Description attribute, plus an override that prepares them. InitAdditionalSettings runs the same
 * selector-options setup extension on every item that is not null. The items must therefore be
 * assigned before that call, or the setup will not reach them.
 */
using System.ComponentModel;
using OMS.Models.Shared.Settings.FormBuilder.Types.Extensions;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Inherits the base form-builder settings and supplies its own InitAdditionalSettings override.
/// </summary>
public class PalletLabelFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
     [Description("Pallet Name")]
    public FormBuilderPalletLabelSettingsItemModel PalletName { get; set; }
    [Description("Address To")]
    public FormBuilderPalletLabelSettingsItemModel AddressTo { get; set; }
    [Description("Address From")]
    public FormBuilderPalletLabelSettingsItemModel AddressFrom { get; set; }
    [Description("Brand")]
    public FormBuilderPalletLabelSettingsItemModel Brand { get; set; }
    [Description("Customer PO #")]
    public FormBuilderPalletLabelSettingsItemModel CustomerPoNumber { get; set; }
    [Description("Shipping Instructions")]
    public FormBuilderPalletLabelSettingsItemModel ShippingInstructions { get; set; }
    [Description("Cartons on Pallet")]
    public FormBuilderPalletLabelSettingsItemModel CartonsOnPallet { get; set; }
    [Description("Total for Shipment")]
    public FormBuilderPalletLabelSettingsItemModel TotalForShipment { get; set; }
    
    public override void InitAdditionalSettings()
    {
         // Null-conditional calls skip unset items, so a partly filled model does not throw here,
         // and those items simply stay unprepared.
         PalletName?.SetupPalletLabelAllSizesSelectorOptions();
        AddressTo?.SetupPalletLabelAllSizesSelectorOptions();
        AddressFrom?.SetupPalletLabelAllSizesSelectorOptions();
        Brand?.SetupPalletLabelAllSizesSelectorOptions();
        CustomerPoNumber?.SetupPalletLabelAllSizesSelectorOptions();
        ShippingInstructions?.SetupPalletLabelAllSizesSelectorOptions();
        CartonsOnPallet?.SetupPalletLabelAllSizesSelectorOptions();
        TotalForShipment?.SetupPalletLabelAllSizesSelectorOptions();
    }
}
