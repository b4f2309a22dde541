/*
 * Kinds of linked document with Description captions; ItemReceipt's explicit 4 is the same value
 * it would receive implicitly.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum DocumentType
{
    [Description("Purchase Order Link")]
    PurchaseOrder,
    [Description("Bill Link")]
    Bill,
    [Description("Custom Assembly Link")]
    CustomAssembly,
    [Description("PO Request Link")]
    PORequest,

    [Description("Item Receipt Link")]
    ItemReceipt = 4
}
