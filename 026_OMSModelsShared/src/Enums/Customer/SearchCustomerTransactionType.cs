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
    [Description("Credit Card Credit")] CreditCardCredit
}
