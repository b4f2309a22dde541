/*
 * Bit flags for the tabs a transaction page shows, one bit per tab from Order at 1 to Balance at
 * 2048. Tabs are combined with | and tested with HasFlag. ConvertToTransactionTabs builds these
 * sets, and GetFirstTab picks the lowest-valued tab in a set.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

[Flags]
public enum TransactionTabs
{
    None = 0,
    [Description("THIS ORDER")]
    Order = 1 << 0,
    [Description("TRANSACTIONS")]
    Transactions = 1 << 1,
    [Description("INVOICES")]
    Invoices = 1 << 2,
    [Description("VENDOR")]
    Vendor = 1 << 3,
    [Description("CUSTOMER")]
    Customer = 1 << 4,
    [Description("LOGS")]
    Logs = 1 << 5,
    [Description("Bills")]
    Bills = 1 << 6,

    [Description("BILL AND PROFIT LOSS")]
    BillAndProfitLoss = 1 << 7,
    [Description("DELIVERY TOTALS")]
    DeliveryTotals = 1 << 8,
    [Description("QUOTE INFO")]
    QuoteInfo = 1 << 9,
    [Description("ORDER INFO")]
    OrderInfo = 1 << 10,
    [Description("BALANCE")]
    Balance = 1 << 11,
}
