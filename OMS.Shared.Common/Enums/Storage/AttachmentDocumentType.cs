/*
 * Lists the kinds of document an attachment can be, each with display text; the numbers are
 * explicit, so each kind keeps a fixed stored value.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Storage;

/// <summary>
/// None has an empty description, so anything that lists descriptions should skip it or expect
/// blank text.
/// </summary>
public enum AttachmentDocumentType
{
    [Description("")]
    None = 0,

    [Description("Order Attachment")]
    OrderAttachment = 1,

    [Description("Delivery Attachment")]
    DeliveryAttachment = 2,

    [Description("Signature")]
    Signature = 3,

    [Description("Ltl Label")]
    LtlLabel = 4,

    [Description("External Packing Slip")]
    ExternalPackingSlip = 5,

    [Description("BOL")]
    Bol = 6,

    [Description("Important Document")]
    ImportantDocument = 7,

    [Description("Spec Sheet")]
    SpecSheet = 8,

    /// <summary>
    /// Numbering jumps from 8 to 15, so 9 through 14 name no member and casting those numbers gives
    /// an unnamed value.
    /// </summary>
    [Description("Proof Of Delivery")]
    ProofOfDelivery = 15,
    [Description("Receiving Document")]
    ReceivingDocument = 16,
    [Description("Customer Po")]
    CustomerPo = 17,
    [Description("Deposit")]
    Deposit = 18,
    [Description("Email Attachment")]
    EmailAttachment = 19,
    [Description("Part Of Documenation")]
    PartOfDocumenation = 20,
    /// <summary>
    /// Unknown is 21, apart from None at zero, so an unset field reads as None, not Unknown.
    /// </summary>
    [Description("Unknown")]
    Unknown = 21,
    [Description("Supplier")]
    Supplier = 22,
    [Description("Action")]
    Action = 23,
    [Description("X Request")]
    XRequest = 24,
}
