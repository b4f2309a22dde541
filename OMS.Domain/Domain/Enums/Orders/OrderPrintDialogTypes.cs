/*
 * Actions offered in an order print dialog, each with a caption in a Description attribute that
 * GetDescription returns. The first twenty members, Receipt through AddressPalletLabel, take
 * implicit values 0 to 19. Their numbers therefore depend on declaration order.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums.Orders;

public enum OrderPrintDialogTypes
{
    [Description("Print Receipt")] Receipt,
    [Description("Print Pick List")] PickList,
    [Description("Print Receipt PDF")] OrderPdf,
    [Description("Print Tiny Label")] TinyLabel,
    
    [Description("Print Currency PDF")] CurrencyPdf,
    [Description("Print Packing Slip")] PackingSlip,
    [Description("Print Credit")] CustomerCredit,
    [Description("Print Cases")] Cases,
    [Description("Print Grouped Cases")] GroupedCases,
    [Description("Print Cartons")] Cartons,
    [Description("Print Pallets")] Pallets,
    [Description("Print Invoice")] Invoice,
    [Description("Send Email")] SendEmail,
    [Description("Print Labels")] IntegrationLabels,
    [Description("Print Gift Receipt")] GiftReceipt,
    [Description("Print Bill of Lading")] BillOfLading,
    [Description("Print External Packing Slip")] ExternalPackingSlip,
    [Description("Print SO / PO Address Label")] SoPoAddressLabel,
    [Description("Generic Pallet Label")] GenericPalletLabel,
    [Description("Address Pallet Label")] AddressPalletLabel,

    /// <summary>
    /// From here on the values are pinned by hand, between 88 and 117 with gaps. These members keep
    /// their numbers even if the implicit block above grows. That holds only while the implicit
    /// block stays below 88, because past that point values would collide.
    /// </summary>
    [Description("Pick And Hold")]
    PickAndHold = 88,
    [Description("Print Pick Ticket")]
    PrintPickTicket = 91,
    [Description("Send To Pick")]
    SendToPick = 96,
    [Description("Labels")]
    Labels = 97,
    [Description("Bulk Print")]
    BulkPrint = 98,
    [Description("Status")]
    Status = 99,
    [Description("Pick Ticket")]
    PickTicket = 109,
    [Description("Packing List By Pallet")]
    PackingListByPallet = 111,
    [Description("Packing List By SKU")]
    PackingListBySku = 112,
    [Description("Packing List Validation")]
    PackingListValidation = 113,
    [Description("Advanced Printing")]
    AdvancedPrinting = 114,
    [Description("Cheque")]
    Cheque = 115,
    [Description("Sale Receipt")]
    SaleReceipt = 116,
    [Description("Shipping Orders")]
    ShippingOrders = 117,
}
