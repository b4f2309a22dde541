/*
 * Lists the events that can trigger an email template, each labelled for display through
 * Description and, for many members, a Name attribute. The first five members take implicit values
 * 0 to 4, and the rest are pinned to explicit numbers from 31 up to 85.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate;

/// <summary>
/// Events that can trigger a template. Values are positional, so append rather than insert.
/// </summary>
public enum EmailTemplateActionType
{
    /// <summary>
    /// New is zero, so an unset value reads as New. Counting on from it gives Modified 1,
    /// PickupOrder 2, DeliveryOrder 3 and FinishingScanning 4.
    /// </summary>
    [Description("New")]
    [Name("New")]
    New,
    [Description("Modified")]
    [Name("Modified")]
    Modified,
    [Description("Pickup Order")]
    [Name("Pickup Order")]
    PickupOrder,
    [Description("Delivery Order")]
    [Name("Delivery Order")]
    DeliveryOrder,
    /// <summary>
    /// The member name reads FinishingScanning while the label reads "Finished Scanning".
    /// </summary>
    [Description("Finished Scanning")]
    [Name("Finished Scanning")]
    FinishingScanning,

    /// <summary>
    /// The explicit 31 leaves 5 to 30 unused, and Send then jumps from 31 to 43.
    /// </summary>
    [Name("Purchase Order Create Update")]
    [Description("Purchase Order Create Update")]
    PurchaseOrderCreateUpdate = 31,
    [Name("Send")]
    [Description("Send")]
    Send = 43,
    [Name("Vendor Quote")]
    [Description("Vendor Quote")]
    VendorQuote = 47,
    /// <summary>
    /// From VendorQuote at 47, the values run one after another without gaps up to SaleOrderStatus
    /// at 85.
    /// </summary>
    [Name("Sale Order Added")]
    [Description("Sale Order Added")]
    SaleOrderAdded = 48,
    [Name("Sale Order Processed")]
    [Description("Sale Order Processed")]
    SaleOrderProcessed = 49,
    [Name("Print Preview Save")]
    [Description("Print Preview Save")]
    PrintPreviewSave = 50,
    [Name("Invite")]
    [Description("Invite")]
    Invite = 51,
    /// <summary>
    /// Default is 52, not zero, so it is not what default(EmailTemplateActionType) gives; that
    /// value is New.
    /// </summary>
    [Name("Default")]
    [Description("Default")]
    Default = 52,
    [Name("Manual")]
    [Description("Manual")]
    Manual = 53,
    /// <summary>
    /// DocumentAddEmail through Deposit (54 to 77) carry only a Description label, with no Name
    /// attribute.
    /// </summary>
    [Description("Document Add Email")]
    DocumentAddEmail = 54,
    [Description("Created")]
    Created = 55,
    [Description("Approved")]
    Approved = 56,
    [Description("Po Send Email")]
    PoSendEmail = 57,
    [Description("Proforma Send Email")]
    ProformaSendEmail = 58,
    [Description("Default Edit Modal")]
    DefaultEditModal = 59,
    [Description("Close Vendor Credit")]
    CloseVendorCredit = 60,
    [Description("Acceptance")]
    Acceptance = 61,
    /// <summary>
    /// None is 62 rather than zero, so a value that was never set does not read as None.
    /// </summary>
    [Description("None")]
    None = 62,
    [Description("Printing")]
    Printing = 63,
    [Description("Proposal")]
    Proposal = 64,
    [Description("Quotes Management")]
    QuotesManagement = 65,
    [Description("Task")]
    Task = 66,
    [Description("Send Email")]
    SendEmail = 67,
    [Description("Email With Print View")]
    EmailWithPrintView = 68,
    [Description("Receipt Delivery")]
    ReceiptDelivery = 69,
    [Description("Receipt Pickup")]
    ReceiptPickup = 70,
    [Description("Sale Order")]
    SaleOrder = 71,
    [Description("Sale Order Delivery")]
    SaleOrderDelivery = 72,
    [Description("Sale Order Pickup")]
    SaleOrderPickup = 73,
    [Description("Sale Order Receipt")]
    SaleOrderReceipt = 74,
    [Description("PO Request")]
    PORequest = 75,
    [Description("PO Sent")]
    POSent = 76,
    [Description("Deposit")]
    Deposit = 77,
    /// <summary>
    /// Members from OrderApproved at 78 onward carry both labels again, with the same text in each.
    /// </summary>
    [Description("Order Approved")]
    [Name("Order Approved")]
    OrderApproved = 78,
    [Description("Edit")]
    [Name("Edit")]
    Edit = 79,
    [Description("Regular")]
    [Name("Regular")]
    Regular = 80,
    [Description("Notify External Recipient")]
    [Name("Notify External Recipient")]
    NotifyExternalRecipient = 81,
    [Description("Email")]
    [Name("Email")]
    Email = 82,
    [Description("Attach Pdf Report")]
    [Name("Attach Pdf Report")]
    AttachPdfReport = 83,
    [Description("On Sales Rep Email")]
    [Name("On Sales Rep Email")]
    OnSalesRepEmail = 84,
    [Description("Sale Order Status")]
    [Name("Sale Order Status")]
    SaleOrderStatus = 85,
}
