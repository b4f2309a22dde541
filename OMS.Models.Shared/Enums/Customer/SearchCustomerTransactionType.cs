/*
 * Filter choices for a customer transaction search, and each Description holds the caption that is
 * shown. All is 0, the next nine members run from 1 to 9 implicitly, and the rest are pinned from
 * 10 to 21 with no gaps.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Customer;

/// <summary>
/// Filter for customer transaction search.
/// </summary>
public enum SearchCustomerTransactionType
{
    [Description("All Transactions")] All,
    [Description("Invoices")] Invoices,
    [Description("Payments")] Payments,
    [Description("Change Given")] ChangeGiven,
    [Description("Credits")] Credits,
    [Description("Checks")] Checks,
    /// <summary>
    /// The member is named Discount, but the caption shown is Write Off.
    /// </summary>
    [Description("Write Off")] Discount,
    [Description("Journal Entries")] JournalEntry,
    [Description("Deposit")] Deposit,
    [Description("Credit Card Credit")] CreditCardCredit,
    /// <summary>
    /// The pinned 10 directly follows CreditCardCredit at 9. Inserting a member above this line
    /// would move CreditCardCredit to 10, the same value as CashPayment.
    /// </summary>
    [Description("Cash Payment")] CashPayment = 10,
    [Description("Cash Sale")] CashSale = 11,
    [Description("Credit Card Capture")] CreditCardCapture = 12,
    [Description("Customer Refund Payment")] CustomerRefundPayment = 13,
    [Description("Estimate")] Estimate = 14,
    [Description("Invoice Bulk Payment")] InvoiceBulkPayment = 15,
    [Description("Invoice Credit Memo")] InvoiceCreditMemo = 16,
    [Description("Purchase Order")] PurchaseOrder = 17,
    [Description("Quote")] Quote = 18,
    [Description("Sale Order")] SaleOrder = 19,
    [Description("Sales Order Invoice")] SalesOrderInvoice = 20,
    [Description("Subscription Invoice")] SubscriptionInvoice = 21,
}
