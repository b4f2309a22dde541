using System.ComponentModel;

namespace OMS.Domain.Enums.Orders;

/// <summary>
/// Print actions in the dialog; the Description text is the menu label. Values follow declaration
/// order, so add new entries at the end. OrderPdf is labelled as a receipt PDF. IntegrationLabels
/// is labelled "Print Labels". SendEmail is listed among the print actions here.
/// </summary>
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

    // Read by the code, not declared in the first commit: values continue after the highest.
    Estimate = 28,
    ReturnReceipt = 69,
    [Description("Print Pick Order")] PickOrder = 70,
    [Description("Account Invoice")]
    AccountInvoice = 71,
    [Description("Case Label")]
    CaseLabel = 72,
    [Description("Grouped Case Label")]
    GroupedCaseLabel = 73,
    [Description("Pallet Label")]
    PalletLabel = 74,
    [Description("So Po Address Labels")]
    SoPoAddressLabels = 75,
    [Description("Pallet Address Labels")]
    PalletAddressLabels = 76,
    [Description("Pallet Destination Label")]
    PalletDestinationLabel = 77,
}
