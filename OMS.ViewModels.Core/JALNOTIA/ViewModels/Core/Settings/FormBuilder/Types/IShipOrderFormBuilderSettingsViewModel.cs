/*
 * Describes a view model holding one settings item for each named ship order field, split by the
 * existing comments into a header group and a content group. The content group ends in a run of
 * Print items. It links back to the parent form builder settings view model and exchanges all
 * items with ShipOrderFormBuilderSettingsModel: SetModel takes one in and GetModel returns one.
 * Initialize is asynchronous, and the interface fixes no order between it and the model methods.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types;

public interface IShipOrderFormBuilderSettingsViewModel
{
    /// <summary>
    /// Link to the containing form builder settings view model. It sits outside the header and
    /// content groups.
    /// </summary>
    IFormBuilderSettingsViewModel ParentViewModel { get; set; }

    // Header

    IFormBuilderSettingsItemViewModel LineNumber { get; set; }

    /// <summary>
    /// Adding a property here obliges every implementing class to add it too, since every interface
    /// member must be implemented.
    /// </summary>
    IFormBuilderSettingsItemViewModel Area { get; set; }

    IFormBuilderSettingsItemViewModel Store { get; set; }

    IFormBuilderSettingsItemViewModel TruckType { get; set; }

    IFormBuilderSettingsItemViewModel User { get; set; }

    IFormBuilderSettingsItemViewModel TotalCbm { get; set; }

    IFormBuilderSettingsItemViewModel CancelDate { get; set; }

    IFormBuilderSettingsItemViewModel ShippingZone { get; set; }

    IFormBuilderSettingsItemViewModel Carrier { get; set; }

    IFormBuilderSettingsItemViewModel SuggestedPicker { get; set; }

    IFormBuilderSettingsItemViewModel DatePrinted { get; set; }

    // Content

    IFormBuilderSettingsItemViewModel ItemImage { get; set; }

    IFormBuilderSettingsItemViewModel Item { get; set; }

    IFormBuilderSettingsItemViewModel ManufacturePartNumber { get; set; }

    IFormBuilderSettingsItemViewModel Description { get; set; }

    IFormBuilderSettingsItemViewModel Brand { get; set; }

    IFormBuilderSettingsItemViewModel Category { get; set; }

    IFormBuilderSettingsItemViewModel Qty { get; set; }

    IFormBuilderSettingsItemViewModel UOM { get; set; }

    IFormBuilderSettingsItemViewModel ScannedQty { get; set; }

    IFormBuilderSettingsItemViewModel ShipAvailable { get; set; }

    IFormBuilderSettingsItemViewModel PickStatus { get; set; }

    IFormBuilderSettingsItemViewModel ShipQty { get; set; }

    IFormBuilderSettingsItemViewModel LandedCost { get; set; }

    IFormBuilderSettingsItemViewModel Location { get; set; }

    IFormBuilderSettingsItemViewModel LotNumber { get; set; }

    IFormBuilderSettingsItemViewModel PalletNumber { get; set; }

    IFormBuilderSettingsItemViewModel Consignment { get; set; }

    IFormBuilderSettingsItemViewModel Status { get; set; }

    IFormBuilderSettingsItemViewModel Weight { get; set; }

    IFormBuilderSettingsItemViewModel Boxes { get; set; }

    IFormBuilderSettingsItemViewModel Pallets { get; set; }

    /// <summary>
    /// From here to PrintSoPoAddressLabel each item is named for a print option and not a data
    /// column, yet uses the same item type.
    /// </summary>
    IFormBuilderSettingsItemViewModel PrintPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintPackingSlipByOrderQty { get; set; }

    IFormBuilderSettingsItemViewModel QuickPrintPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintWithHiddenEmptyFreight { get; set; }

    IFormBuilderSettingsItemViewModel PrintInvoiceAndPackingSlipByQty { get; set; }

    IFormBuilderSettingsItemViewModel PrintBillOfLading { get; set; }

    IFormBuilderSettingsItemViewModel PrintExternalPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintSsccPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintSsccPackingSlip4x6 { get; set; }

    IFormBuilderSettingsItemViewModel PrintSsccLabel { get; set; }

    IFormBuilderSettingsItemViewModel PrintCases { get; set; }

    IFormBuilderSettingsItemViewModel PrintGroupedCases { get; set; }

    IFormBuilderSettingsItemViewModel PrintGenericLabel { get; set; }

    IFormBuilderSettingsItemViewModel PrintReserveLabel { get; set; }

    IFormBuilderSettingsItemViewModel PrintCartons { get; set; }

    IFormBuilderSettingsItemViewModel PrintPallets { get; set; }

    IFormBuilderSettingsItemViewModel PrintLtlLabels { get; set; }

    IFormBuilderSettingsItemViewModel PrintLtlLabelsWithoutPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintSoPoAddressLabel { get; set; }

    /// <summary>
    /// Returns a Task, and awaiting it is the only way to know that initialization is done.
    /// </summary>
    Task Initialize();

    /// <summary>
    /// Returns the current settings as a ShipOrderFormBuilderSettingsModel, the same type that
    /// SetModel accepts.
    /// </summary>
    ShipOrderFormBuilderSettingsModel GetModel();

    /// <summary>
    /// Loads settings from a ShipOrderFormBuilderSettingsModel, the opposite direction to GetModel.
    /// </summary>
    void SetModel(ShipOrderFormBuilderSettingsModel model);
}
