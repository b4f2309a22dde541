/*
 * Describes a view model holding one settings item for each named shipping schedule option. These
 * cover display flags, carrier and picker, tab items, print items, three filter names, and a group
 * of ThreePl items under the existing Export To 3pl comment. It links back to the parent form
 * builder settings view model. It exchanges everything with
 * ShippingScheduleFormBuilderSettingsModel, taking one in through SetModel and returning one from
 * GetModel. Initialize is asynchronous.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types;

public interface IShippingScheduleFormBuilderSettingsViewModel
{
    /// <summary>
    /// Link to the containing form builder settings view model, the same shape as in the sale order
    /// and ship order settings interfaces.
    /// </summary>
    IFormBuilderSettingsViewModel ParentViewModel { get; set; }

    IFormBuilderSettingsItemViewModel DisplayPalletsWhenZero { get; set; }

    IFormBuilderSettingsItemViewModel DisplayCasesWhenZero { get; set; }

    IFormBuilderSettingsItemViewModel DisplayCases { get; set; }

    IFormBuilderSettingsItemViewModel Carrier { get; set; }

    IFormBuilderSettingsItemViewModel Picker { get; set; }

    /// <summary>
    /// Eight tab items follow, AllTab through AttentionTab. Each is its own settable property, not
    /// an entry in a collection.
    /// </summary>
    IFormBuilderSettingsItemViewModel AllTab { get; set; }

    IFormBuilderSettingsItemViewModel HoldTab { get; set; }

    IFormBuilderSettingsItemViewModel UnscheduledTab { get; set; }

    IFormBuilderSettingsItemViewModel ScheduledTab { get; set; }

    IFormBuilderSettingsItemViewModel InTransitTab { get; set; }

    IFormBuilderSettingsItemViewModel ShippedTab { get; set; }

    IFormBuilderSettingsItemViewModel ClosedTab { get; set; }

    IFormBuilderSettingsItemViewModel AttentionTab { get; set; }

    IFormBuilderSettingsItemViewModel PrintPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintPackingSlipByOrderQty { get; set; }

    IFormBuilderSettingsItemViewModel PrintInvoice { get; set; }

    IFormBuilderSettingsItemViewModel PrintInvoiceAndPackingSlipByQty { get; set; }

    IFormBuilderSettingsItemViewModel PrintPackingSlipForVendorPickup { get; set; }

    IFormBuilderSettingsItemViewModel PrintBillOfLading { get; set; }

    IFormBuilderSettingsItemViewModel PrintExternalPackingSlip { get; set; }

    IFormBuilderSettingsItemViewModel PrintPallet { get; set; }

    IFormBuilderSettingsItemViewModel PrintListGroupedByZone { get; set; }

    /// <summary>
    /// The three filter name items, for awaiting verification, in checking and verified, use the
    /// same item type as the flags around them.
    /// </summary>
    IFormBuilderSettingsItemViewModel AwaitingVerificationFilterName { get; set; }

    IFormBuilderSettingsItemViewModel InCheckingFilterName { get; set; }

    IFormBuilderSettingsItemViewModel VerifiedFilterName { get; set; }

    // Export To 3pl

    IFormBuilderSettingsItemViewModel ExportTo3Pl { get; set; }

    /// <summary>
    /// ThreePl items follow ExportTo3Pl and run through ThreePlPhone2. The address items go
    /// Address1, Address2, City, State, Zip, Country.
    /// </summary>
    IFormBuilderSettingsItemViewModel ThreePlOrderType { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlOrderNumber { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlShipOrderNumber { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlCustomer { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlDestinationWarehouse { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlItemNumber { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlItemDescription { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlQuantity { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlOrderNotes { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlShipToName { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlAddress1 { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlAddress2 { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlCity { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlState { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlZip { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlCountry { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlPhone { get; set; }

    IFormBuilderSettingsItemViewModel ThreePlPhone2 { get; set; }

    /// <summary>
    /// Returns a Task, so completion is known only once it is awaited.
    /// </summary>
    Task Initialize();

    ShippingScheduleFormBuilderSettingsModel GetModel();

    void SetModel(ShippingScheduleFormBuilderSettingsModel model);
}
