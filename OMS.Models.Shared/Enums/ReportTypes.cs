/*
 * Printable labels, receipts and PDF reports, each with a display label. Values 0 (None) to 34
 * (BoxLabel) are implicit. Later members have explicit, non-contiguous values from 40 to 88. A
 * member's integer identity therefore depends on its declaration, and reordering the implicit
 * block would change every value up to 34.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum ReportTypes
{
    [Description("")] None,
    [Description("Ship Order Case Label")] ShipOrderCaseLabel,
    [Description("Ship Order Generic Label")] ShipOrderGenericLabel,
    [Description("Item Barcode Label")] ItemBarCodeLabel,
    [Description("Item Discount Label")] ItemDiscountLabel,
    /// <summary>
    /// Labelled only "Tiny Label"; ItemPriceTinyLabel further down is a separate member with its
    /// own value, 47.
    /// </summary>
    [Description("Tiny Label")] ItemTinyLabel,
    [Description("Case Barcode Label")] CaseBarcodeLabel,
    [Description("Item Receipt Case Label")] ItemReceiptCaseLabel,
    [Description("Item Receipt Label")] ItemReceiptLabel,
    [Description("Item Receipt Carton Label")] ItemReceiptCartonLabel,
    [Description("Reserve Label")] ReserveLabel,
    [Description("Ltl Label")] LtlLabel,
    [Description("Carton Label")] CartonLabel,
    [Description("Pallet Label")] PalletLabel,
    [Description("Pallet Barcode Label")] PalletBarcodeLabel,
    [Description("Payment Receipt")] PaymentReceipt,
    [Description("SO / PO Address Label")] SoPoAddressLabel,
    [Description("Payout Receipt")] PayoutReceipt,
    [Description("Pallet Address Label")] PalletAddressLabel,
    [Description("Work Order Label")] WorkOrderLabel,
    [Description("Location Label")] LocationLabel,
    /// <summary>
    /// The PDF reports run from SaleOrderReport (21) to CustomerPaymentReport (32). They differ
    /// from the same-named document kinds listed later, for example SaleOrders (74) and
    /// PurchaseOrders (75).
    /// </summary>
    [Description("Sale Order PDF")] SaleOrderReport,
    [Description("Packing Slip PDF")] ShipOrderReport,
    [Description("Bill Of Lading PDF")] BillOfLadingReport,
    [Description("Pick Order PDF")] PickOrderReport,
    [Description("Invoice PDF")] InvoiceReport,
    [Description("Customer Credit PDF")] CustomerCreditReport,
    [Description("Purchase Order PDF")] PurchaseOrderReport,
    [Description("Shipment Load Tracking PDF")] ShipmentLoadTrackingReport,
    [Description("Item Receipt PDF")] ItemReceiptReport,
    [Description("Bill PDF")] BillReport,
    [Description("Vendor Credit PDF")] VendorCreditReport,
    [Description("Customer Payment PDF")] CustomerPaymentReport,
    [Description("Shipping Route Report")] ShippingRouteReport,
    /// <summary>
    /// BoxLabel is 34, the last implicit value, so nothing uses 35 to 39.
    /// </summary>
    [Description("Box Label")] BoxLabel,

    /// <summary>
    /// Explicit values start here and skip numbers, for example 41 and 42 between
    /// CashRegisterPayOut (40) and CustomerCredit (43).
    /// </summary>
    [Description("Cash Register Pay Out")]
    CashRegisterPayOut = 40,
    [Description("Customer Credit")]
    CustomerCredit = 43,
    [Description("Generic Label")]
    GenericLabel = 44,
    [Description("Item Price Tiny Label")]
    ItemPriceTinyLabel = 47,
    [Description("Pay Out Report")]
    PayOutReport = 50,
    /// <summary>
    /// ShipOrderCartonLabel (64) and ShipOrderPalletLabel (67) are different members from
    /// CartonLabel (12) and PalletLabel (13).
    /// </summary>
    [Description("Ship Order Carton Label")]
    ShipOrderCartonLabel = 64,
    [Description("Ship Order Pallet Label")]
    ShipOrderPalletLabel = 67,
    [Description("Work Order Ticket")]
    WorkOrderTicket = 73,
    /// <summary>
    /// Values 73 to 78 are consecutive, so adding one here would collide with an existing number.
    /// </summary>
    [Description("Sale Orders")]
    SaleOrders = 74,
    [Description("Purchase Orders")] PurchaseOrders = 75,
    [Description("Purchase Authorization")] PurchaseAuthorization = 76,
    [Description("Item")]
    Item = 77,
    [Description("Sale Order Tiny")]
    SaleOrderTiny = 78,
    [Description("Bulk Pallet Labels")]
    BulkPalletLabels = 81,
    [Description("Sale Order Receipt")]
    SaleOrderReceipt = 83,
    [Description("Container Load Order")]
    ContainerLoadOrder = 85,
    [Description("Pick Order Item Barcode")]
    PickOrderItemBarcode = 88,
}
