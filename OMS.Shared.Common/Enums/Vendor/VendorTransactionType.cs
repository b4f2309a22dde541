/*
 * Vendor transaction types with display text. The members after All have no initializer, so they
 * take 1 through 7 in declaration order, from PurchaseOrders to JournalEntry.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Vendor;

public enum VendorTransactionType
{
    [Description("All Transactions")]
    All = 0,

    [Description("Purchase Orders")]
    PurchaseOrders,

    [Description("Bills")]
    Bills,

    [Description("Credits")]
    Credits,

    [Description("Payments")]
    Payment,

    [Description("Deposits")]
    Deposit,

    [Description("Checks")]
    Checks,

    [Description("Journal Entries")]
    JournalEntry,

    /// <summary>
    /// Explicit values resume at 10, leaving 8 and 9 unassigned. Inserting a member above
    /// JournalEntry would shift the implicit values.
    /// </summary>
    [Description("Bill Payment")]
    BillPayment = 10,
    [Description("Credit Card Credit")]
    CreditCardCredit = 11,
    [Description("Item Receipt")]
    ItemReceipt = 12,
}
