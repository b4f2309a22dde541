/*
 * Vendor transaction tabs. Values 0 through 4 equal VendorTransactionType's All, PurchaseOrders,
 * Bills, Credits and Payment, but 5 there is Deposit rather than Open.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Vendor;

public enum VendorTransactionTabs
{
    [Description("All")]
    All = 0,

    [Description("Purchase Orders")]
    PurchaseOrders = 1,

    [Description("Bills")]
    Bills = 2,

    [Description("Credits")]
    Credits = 3,

    [Description("Payments")]
    Payments = 4,

    [Description("Open")]
    Open = 5
}
