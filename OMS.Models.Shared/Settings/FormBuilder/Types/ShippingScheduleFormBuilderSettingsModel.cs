/*
 * Gathers the shipping schedule's configurable settings as FormBuilderSettingsItemModel
 * properties. These cover whether pallets and cases show when zero, the carrier and picker, which
 * status tabs are present, and the print actions. They also cover the names of three verification
 * filters, and the third-party logistics export switch with the fields its export covers. Each
 * property's DescriptionAttribute holds its display text, and none has an initializer, so unset
 * items are null.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Shipping schedule settings: zero-value display, visible tabs, print actions, filter names and 3PL export columns.
/// </summary>
public class ShippingScheduleFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Display Pallets When Zero and Display Cases When Zero are items apart from Display Cases, so
    /// each can be set on its own.
    /// </summary>
    [Description("Display Pallets When Zero")]
    public FormBuilderSettingsItemModel DisplayPalletsWhenZero { get; set; }

    [Description("Display Cases When Zero")]
    public FormBuilderSettingsItemModel DisplayCasesWhenZero { get; set; }

    [Description("Display Cases")]
    public FormBuilderSettingsItemModel DisplayCases { get; set; }

    [Description("Carrier")]
    public FormBuilderSettingsItemModel Carrier { get; set; }

    [Description("Picker")]
    public FormBuilderSettingsItemModel Picker { get; set; }

    /// <summary>
    /// There is one item per tab, from All to Attention, so each tab is configured separately.
    /// </summary>
    [Description("All Tab")]
    public FormBuilderSettingsItemModel AllTab { get; set; }

    [Description("Hold Tab")]
    public FormBuilderSettingsItemModel HoldTab { get; set; }

    [Description("Unscheduled Tab")]
    public FormBuilderSettingsItemModel UnscheduledTab { get; set; }

    [Description("Scheduled Tab")]
    public FormBuilderSettingsItemModel ScheduledTab { get; set; }

    [Description("In Transit Tab")]
    public FormBuilderSettingsItemModel InTransitTab { get; set; }

    [Description("Shipped Tab")]
    public FormBuilderSettingsItemModel ShippedTab { get; set; }

    [Description("Closed Tab")]
    public FormBuilderSettingsItemModel ClosedTab { get; set; }

    [Description("Attention Tab")]
    public FormBuilderSettingsItemModel AttentionTab { get; set; }

    /// <summary>
    /// Several of these print actions share descriptions with the ship order settings. They are
    /// still distinct properties of a different class, so each form keeps its own value.
    /// </summary>
    [Description("Print Packing Slip")]
    public FormBuilderSettingsItemModel PrintPackingSlip { get; set; }

    [Description("Print Packing Slip By Order Qty")]
    public FormBuilderSettingsItemModel PrintPackingSlipByOrderQty { get; set; }

    [Description("Print Invoice")]
    public FormBuilderSettingsItemModel PrintInvoice { get; set; }

    [Description("Print Invoice And Packing Slip By Qty")]
    public FormBuilderSettingsItemModel PrintInvoiceAndPackingSlipByQty { get; set; }

    [Description("Print Packing Slip For Vendor Pickup")]
    public FormBuilderSettingsItemModel PrintPackingSlipForVendorPickup { get; set; }

    [Description("Print Bill Of Lading")]
    public FormBuilderSettingsItemModel PrintBillOfLading { get; set; }

    [Description("Print External Packing Slip")]
    public FormBuilderSettingsItemModel PrintExternalPackingSlip { get; set; }

    [Description("Print Pallet")]
    public FormBuilderSettingsItemModel PrintPallet { get; set; }

    [Description("Print List Grouped By Zone")]
    public FormBuilderSettingsItemModel PrintListGroupedByZone { get; set; }

    /// <summary>
    /// These three descriptions drop the FilterName suffix that the property names carry, so the
    /// display text and the property name differ for each.
    /// </summary>
    [Description("Awaiting Verification")]
    public FormBuilderSettingsItemModel AwaitingVerificationFilterName { get; set; }

    [Description("In Checking")]
    public FormBuilderSettingsItemModel InCheckingFilterName { get; set; }

    [Description("Verified")]
    public FormBuilderSettingsItemModel VerifiedFilterName { get; set; }

    /// <summary>
    /// C# identifiers cannot begin with a digit, so the 3PL items are named ThreePl while their
    /// descriptions keep 3PL. Only Export To 3PL keeps the digit, at the end of its name.
    /// </summary>
    [Description("Export To 3PL")]
    public FormBuilderSettingsItemModel ExportTo3Pl { get; set; }

    /// <summary>
    /// The remaining 3PL items name the export's fields, from order type through the second phone.
    /// They cover the order, customer, warehouse, item, quantity, notes and ship-to address.
    /// </summary>
    [Description("3PL Order Type")]
    public FormBuilderSettingsItemModel ThreePlOrderType { get; set; }

    [Description("3PL Order Number")]
    public FormBuilderSettingsItemModel ThreePlOrderNumber { get; set; }

    [Description("3PL Ship Order Number")]
    public FormBuilderSettingsItemModel ThreePlShipOrderNumber { get; set; }

    [Description("3PL Customer")]
    public FormBuilderSettingsItemModel ThreePlCustomer { get; set; }

    [Description("3PL Destination Warehouse")]
    public FormBuilderSettingsItemModel ThreePlDestinationWarehouse { get; set; }

    [Description("3PL Item Number")]
    public FormBuilderSettingsItemModel ThreePlItemNumber { get; set; }

    [Description("3PL Item Description")]
    public FormBuilderSettingsItemModel ThreePlItemDescription { get; set; }

    [Description("3PL Quantity")]
    public FormBuilderSettingsItemModel ThreePlQuantity { get; set; }

    [Description("3PL Order Notes")]
    public FormBuilderSettingsItemModel ThreePlOrderNotes { get; set; }

    [Description("3PL Ship To Name")]
    public FormBuilderSettingsItemModel ThreePlShipToName { get; set; }

    /// <summary>
    /// The address is split into Address 1 and Address 2, and the phone into Phone and Phone 2,
    /// each an item of its own.
    /// </summary>
    [Description("3PL Address 1")]
    public FormBuilderSettingsItemModel ThreePlAddress1 { get; set; }

    [Description("3PL Address 2")]
    public FormBuilderSettingsItemModel ThreePlAddress2 { get; set; }

    [Description("3PL City")]
    public FormBuilderSettingsItemModel ThreePlCity { get; set; }

    [Description("3PL State")]
    public FormBuilderSettingsItemModel ThreePlState { get; set; }

    [Description("3PL Zip")]
    public FormBuilderSettingsItemModel ThreePlZip { get; set; }

    [Description("3PL Country")]
    public FormBuilderSettingsItemModel ThreePlCountry { get; set; }

    [Description("3PL Phone")]
    public FormBuilderSettingsItemModel ThreePlPhone { get; set; }

    [Description("3PL Phone 2")]
    public FormBuilderSettingsItemModel ThreePlPhone2 { get; set; }
}
