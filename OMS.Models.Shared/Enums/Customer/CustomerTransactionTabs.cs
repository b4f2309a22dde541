/*
 * Tabs of the customer transaction view, each with a display label.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Customer;

public enum CustomerTransactionTabs
{
    [Description("All")] All,
    [Description("Quotes")] Quotes,
    [Description("Sale Orders")] SaleOrders,
    [Description("Invoices")] Invoices,
    [Description("Payments")] Payments,
    [Description("Credits")] Credits,
    [Description("Open")] Open,
    /// <summary>
    /// The explicit 7 equals the value the implicit sequence would give after Open (6).
    /// </summary>
    [Description("Transactions")] Transactions = 7,
}
