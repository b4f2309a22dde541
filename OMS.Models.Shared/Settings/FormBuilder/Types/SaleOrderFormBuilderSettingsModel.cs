/*
 * Declares forty-seven sale order settings items, each a FormBuilderSettingsItemModel with a
 * DescriptionAttribute caption. Header fields come first: store, allocation store, cancel date,
 * use for PO, carrier, deposit and requested ship date. Line-item columns follow for identity,
 * pricing and tax, shipping progress, attachments, and case, pallet and piece quantities, and
 * split shipping options close the class. The class holds data only, and anything else comes from
 * FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields and item columns of the sale order form and its PDF.
/// </summary>
public class SaleOrderFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Store and Allocation Store are separate items. PickOrderFormBuilderSettingsModel also has a
    /// Store, but each class declares its own.
    /// </summary>
    [Description("Store")]
    public FormBuilderSettingsItemModel Store { get; set; }

    [Description("Allocation Store")]
    public FormBuilderSettingsItemModel AllocationStore { get; set; }

    [Description("Cancel Date")]
    public FormBuilderSettingsItemModel CancelDate { get; set; }

    [Description("Use For PO")]
    public FormBuilderSettingsItemModel UseForPo { get; set; }

    [Description("Carrier")]
    public FormBuilderSettingsItemModel Carrier { get; set; }

    [Description("Deposit Due")]
    public FormBuilderSettingsItemModel DepositDue { get; set; }

    [Description("Requested Ship Date")]
    public FormBuilderSettingsItemModel RequestedShipDate { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    /// <summary>
    /// Original Qty and Qty are separate columns, so the original and current quantity are
    /// configured independently.
    /// </summary>
    [Description("Original Qty")]
    public FormBuilderSettingsItemModel OriginalQty { get; set; }

    [Description("Qty")]
    public FormBuilderSettingsItemModel Qty { get; set; }

    [Description("Item")]
    public FormBuilderSettingsItemModel Item { get; set; }

    [Description("SKU")]
    public FormBuilderSettingsItemModel Sku { get; set; }

    /// <summary>
    /// The attribute binds to DescriptionAttribute even beside a property called Description,
    /// because attribute names are looked up as types.
    /// </summary>
    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    /// <summary>
    /// The caption spelling Manufacture Part Number matches the item receipt class but not the
    /// purchase order or upload classes.
    /// </summary>
    [Description("Manufacture Part Number")]
    public FormBuilderSettingsItemModel ManufacturePartNumber { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Category")]
    public FormBuilderSettingsItemModel Category { get; set; }

    [Description("Rate")]
    public FormBuilderSettingsItemModel Rate { get; set; }

    [Description("Amount")]
    public FormBuilderSettingsItemModel Amount { get; set; }

    [Description("Tax")]
    public FormBuilderSettingsItemModel Tax { get; set; }

    [Description("Tax Amount")]
    public FormBuilderSettingsItemModel TaxAmount { get; set; }

    /// <summary>
    /// Remaining To Ship, Split Ship QTY and Split Ship QTY By Case are three separate items. Their
    /// upper-case QTY differs from Load Split Ship Qty at the end, so caption casing is not uniform
    /// across related entries.
    /// </summary>
    [Description("Remaining To Ship")]
    public FormBuilderSettingsItemModel RemainingToShip { get; set; }

    [Description("Split Ship QTY")]
    public FormBuilderSettingsItemModel SplitShipQTY { get; set; }

    [Description("Split Ship QTY By Case")]
    public FormBuilderSettingsItemModel SplitShipQTYByCase { get; set; }

    /// <summary>
    /// Settings is an ordinary settings item like its neighbours and has no special role in this
    /// class.
    /// </summary>
    [Description("Settings")]
    public FormBuilderSettingsItemModel Settings { get; set; }

    [Description("Avail")]
    public FormBuilderSettingsItemModel Avail { get; set; }

    [Description("Status")]
    public FormBuilderSettingsItemModel Status { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Purchase Date")]
    public FormBuilderSettingsItemModel PurchaseDate { get; set; }

    [Description("Channel")]
    public FormBuilderSettingsItemModel Channel { get; set; }

    [Description("UOM")]
    public FormBuilderSettingsItemModel UOM { get; set; }

    /// <summary>
    /// Invoiced, Schedule To Ship and Shipped are separate progress columns, each configured
    /// independently.
    /// </summary>
    [Description("Invoiced")]
    public FormBuilderSettingsItemModel Invoiced { get; set; }

    [Description("Schedule To Ship")]
    public FormBuilderSettingsItemModel ScheduleToShip { get; set; }

    [Description("Shipped")]
    public FormBuilderSettingsItemModel Shipped { get; set; }

    [Description("Work Order")]
    public FormBuilderSettingsItemModel WorkOrder { get; set; }

    [Description("Document")]
    public FormBuilderSettingsItemModel Document { get; set; }

    [Description("Image")]
    public FormBuilderSettingsItemModel Image { get; set; }

    [Description("Cost")]
    public FormBuilderSettingsItemModel Cost { get; set; }

    [Description("Discount")]
    public FormBuilderSettingsItemModel Discount { get; set; }

    /// <summary>
    /// Units per case, number of cases, cases per pallet and number of pallets are independent
    /// items. No relationship among them, such as cases times units, is enforced here.
    /// </summary>
    [Description("Units Per Case")]
    public FormBuilderSettingsItemModel UnitsPerCase { get; set; }

    [Description("Num Of Cases")]
    public FormBuilderSettingsItemModel NumOfCases { get; set; }

    [Description("Case Per Pallet")]
    public FormBuilderSettingsItemModel CasePerPallet { get; set; }

    [Description("Num Of Pallets")]
    public FormBuilderSettingsItemModel NumOfPallets { get; set; }

    /// <summary>
    /// Pieces Qty and Rate Per Piece are two independent columns, one for the quantity in pieces
    /// and one for the per-piece rate.
    /// </summary>
    [Description("Pieces Qty")]
    public FormBuilderSettingsItemModel PiecesQty { get; set; }

    [Description("Rate Per Piece")]
    public FormBuilderSettingsItemModel RatePerPiece { get; set; }

    /// <summary>
    /// Split Shipping and Load Split Ship Qty close the class and are separate from the Split Ship
    /// QTY columns above.
    /// </summary>
    [Description("Split Shipping")]
    public FormBuilderSettingsItemModel SplitShipping { get; set; }

    [Description("Load Split Ship Qty")]
    public FormBuilderSettingsItemModel LoadSplitShipQty { get; set; }
}
