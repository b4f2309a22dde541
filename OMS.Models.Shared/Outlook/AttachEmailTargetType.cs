/*
 * Kinds of record an email can be attached to; numbering starts at 1, so the default zero matches
 * no member.
 */
namespace OMS.Models.Shared.Outlook
{
    public enum AttachEmailTargetType
    {
        SaleOrder = 1,
        PurchaseOrder = 2,
        UserTask = 3,
        Invoice = 4,
        Bill = 5,
        ShipOrder = 6,
        CustomerCredit = 7,
        ItemReceipt = 8,
        Project = 9,
        Lead = 10
    }
}
