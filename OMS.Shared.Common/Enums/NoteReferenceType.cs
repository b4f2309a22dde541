/*
 * Lists note reference kinds, each labelled through its Description attribute. Most values are
 * explicit and spread out with gaps, while three warning kinds take implicit numbers.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum NoteReferenceType
{
    [Description("None")]
    None = 0,

    [Description("Order Note")]
    Order = 1,

    [Description("Customer Note")]
    Customer = 2,

    /// <summary>
    /// PendingModification and RejectModification share the label "Note", so the label alone cannot
    /// tell them apart.
    /// </summary>
    [Description("Note")]
    PendingModification = 3,

    [Description("Note")]
    RejectModification = 4,

    /// <summary>
    /// The member OrderItemInternal is labelled "Item Note", so its label and member name differ.
    /// </summary>
    [Description("Item Note")]
    OrderItemInternal = 5,

    [Description("Vendor Note")]
    Vendor = 6,

    [Description("Memo")]
    Memo = 7,

    [Description("Request Note")]
    RequestNote = 8,

    [Description("Commission Note")]
    CommissionNote = 9,

    [Description("Commission Log")]
    CommissionLog = 10,

    [Description("Task Audit")]
    TaskAudit = 11,
    /// <summary>
    /// CustomerWarning, OrderItemWarning and ShipViaWarning have no explicit values, so they follow
    /// TaskAudit as 12, 13 and 14. Renumbering TaskAudit would move all three.
    /// </summary>
    [Description("Customer Warning")]
    CustomerWarning,
    [Description("Order Item Warning")]
    OrderItemWarning,
    [Description("Ship Via Warning")]
    ShipViaWarning,

    /// <summary>
    /// DetailAdded is pinned at 17, leaving 15 and 16 unused after the implicit run ends at 14.
    /// </summary>
    [Description("Detail Added")]
    DetailAdded = 17,
    /// <summary>
    /// From Header onward the values are sparse (20, 25, 37, 38, 40 and so on), so a new member
    /// needs an explicit, unused number.
    /// </summary>
    [Description("Header")]
    Header = 20,
    [Description("Mailroom")]
    Mailroom = 25,
    [Description("Receiving Header")]
    ReceivingHeader = 37,
    [Description("Request")]
    Request = 38,

    [Description("Inventory Order")]
    InventoryOrder = 40,
    [Description("PO Cashier Order Note")]
    POCashierOrderNote = 45,
    [Description("Point Of Sale Item")]
    PointOfSaleItem = 46,
    [Description("Shipping")]
    Shipping = 49,
    [Description("Shipping Information")]
    ShippingInformation = 50,
    [Description("Bill Notes")]
    BillNotes = 52,
    [Description("Note Category Item")]
    NoteCategoryItem = 56,
    [Description("Internal Order")]
    InternalOrder = 58,
    [Description("External")]
    External = 60,
    [Description("Document")]
    Document = 61,
    [Description("Ship Order Memo For Signature Label")]
    ShipOrableMemoForSignatureLabel = 62,
}
