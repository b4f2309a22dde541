/*
 * Lists the configurable parts of the ship order form and its PDF as FormBuilderSettingsItemModel
 * properties. These are header fields from Store to Date Printed, item columns from Line Number to
 * Status, the weight, boxes and pallets entries, and a long run of print actions for packing
 * slips, labels, cases, cartons and pallets. Each property has a DescriptionAttribute holding its
 * display text, readable by reflection. None has an initializer, so an item is null until it is
 * set.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields and item columns of the ship order form and its PDF.
/// </summary>
public class ShipOrderFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Each entry here is separate from same-named entries in the other settings classes, such as
    /// Carrier on the shipping schedule, so setting one leaves the other untouched.
    /// </summary>
    [Description("Store")]
    public FormBuilderSettingsItemModel Store { get; set; }

    [Description("Truck Type")]
    public FormBuilderSettingsItemModel TruckType { get; set; }

    [Description("User")]
    public FormBuilderSettingsItemModel User { get; set; }

    /// <summary>
    /// The property name writes CBM as Cbm, while the description keeps the capitals. Code matching
    /// by name and code matching by description text must each use their own spelling.
    /// </summary>
    [Description("Total CBM")]
    public FormBuilderSettingsItemModel TotalCbm { get; set; }

    [Description("Cancel Date")]
    public FormBuilderSettingsItemModel CancelDate { get; set; }

    [Description("Shipping Zone")]
    public FormBuilderSettingsItemModel ShippingZone { get; set; }

    [Description("Carrier")]
    public FormBuilderSettingsItemModel Carrier { get; set; }

    [Description("Suggested Picker")]
    public FormBuilderSettingsItemModel SuggestedPicker { get; set; }

    [Description("Date Printed")]
    public FormBuilderSettingsItemModel DatePrinted { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Item")]
    public FormBuilderSettingsItemModel Item { get; set; }

    [Description("Manufacture Part Number")]
    public FormBuilderSettingsItemModel ManufacturePartNumber { get; set; }

    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Category")]
    public FormBuilderSettingsItemModel Category { get; set; }

    [Description("Qty")]
    public FormBuilderSettingsItemModel Qty { get; set; }

    /// <summary>
    /// This class spells the property UOM, while the payment-term packing slip settings spell it
    /// Uom. Reflection lookups by name are case-sensitive by default, so each class must be
    /// addressed with its own spelling.
    /// </summary>
    [Description("UOM")]
    public FormBuilderSettingsItemModel UOM { get; set; }

    /// <summary>
    /// Scanned Qty, Ship Available, Pick Status and Ship Qty are entries apart from Qty, so each
    /// quantity column is configured on its own.
    /// </summary>
    [Description("Scanned Qty")]
    public FormBuilderSettingsItemModel ScannedQty { get; set; }

    [Description("Ship Available")]
    public FormBuilderSettingsItemModel ShipAvailable { get; set; }

    [Description("Pick Status")]
    public FormBuilderSettingsItemModel PickStatus { get; set; }

    [Description("Ship Qty")]
    public FormBuilderSettingsItemModel ShipQty { get; set; }

    [Description("Landed Cost")]
    public FormBuilderSettingsItemModel LandedCost { get; set; }

    [Description("Location")]
    public FormBuilderSettingsItemModel Location { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Pallet Number")]
    public FormBuilderSettingsItemModel PalletNumber { get; set; }

    [Description("Consignment")]
    public FormBuilderSettingsItemModel Consignment { get; set; }

    [Description("Status")]
    public FormBuilderSettingsItemModel Status { get; set; }

    [Description("Weight")]
    public FormBuilderSettingsItemModel Weight { get; set; }

    [Description("Boxes")]
    public FormBuilderSettingsItemModel Boxes { get; set; }

    [Description("Pallets")]
    public FormBuilderSettingsItemModel Pallets { get; set; }

    /// <summary>
    /// The print actions start here. Print Packing Slip By Order Qty and Print Invoice And Packing
    /// Slip By Qty are items of their own, not options of Print Packing Slip.
    /// </summary>
    [Description("Print Packing Slip")]
    public FormBuilderSettingsItemModel PrintPackingSlip { get; set; }

    [Description("Print Packing Slip By Order Qty")]
    public FormBuilderSettingsItemModel PrintPackingSlipByOrderQty { get; set; }

    [Description("Quick Print Packing Slip")]
    public FormBuilderSettingsItemModel QuickPrintPackingSlip { get; set; }

    [Description("Print With Hidden Empty Freight")]
    public FormBuilderSettingsItemModel PrintWithHiddenEmptyFreight { get; set; }

    [Description("Print Invoice And Packing Slip By Qty")]
    public FormBuilderSettingsItemModel PrintInvoiceAndPackingSlipByQty { get; set; }

    [Description("Print Bill Of Lading")]
    public FormBuilderSettingsItemModel PrintBillOfLading { get; set; }

    [Description("Print External Packing Slip")]
    public FormBuilderSettingsItemModel PrintExternalPackingSlip { get; set; }

    [Description("Print Sscc Packing Slip")]
    public FormBuilderSettingsItemModel PrintSsccPackingSlip { get; set; }

    /// <summary>
    /// The description reads "4x 6" with a space, while the property name ends in 4x6. A lookup by
    /// description text must use the string exactly as written.
    /// </summary>
    [Description("Print Sscc Packing Slip 4x 6")]
    public FormBuilderSettingsItemModel PrintSsccPackingSlip4x6 { get; set; }

    [Description("Print Sscc Label")]
    public FormBuilderSettingsItemModel PrintSsccLabel { get; set; }

    [Description("Print Cases")]
    public FormBuilderSettingsItemModel PrintCases { get; set; }

    [Description("Print Grouped Cases")]
    public FormBuilderSettingsItemModel PrintGroupedCases { get; set; }

    [Description("Print Generic Label")]
    public FormBuilderSettingsItemModel PrintGenericLabel { get; set; }

    [Description("Print Reserve Label")]
    public FormBuilderSettingsItemModel PrintReserveLabel { get; set; }

    [Description("Print Cartons")]
    public FormBuilderSettingsItemModel PrintCartons { get; set; }

    [Description("Print Pallets")]
    public FormBuilderSettingsItemModel PrintPallets { get; set; }

    [Description("Print Ltl Labels")]
    public FormBuilderSettingsItemModel PrintLtlLabels { get; set; }

    [Description("Print Ltl Labels Without Packing Slip")]
    public FormBuilderSettingsItemModel PrintLtlLabelsWithoutPackingSlip { get; set; }

    /// <summary>
    /// The description writes SO and PO in capitals, while the property uses SoPo, so name and
    /// description differ here as well.
    /// </summary>
    [Description("Print SO PO Address Label")]
    public FormBuilderSettingsItemModel PrintSoPoAddressLabel { get; set; }
}
