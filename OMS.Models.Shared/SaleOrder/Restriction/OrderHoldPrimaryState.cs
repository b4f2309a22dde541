/*
 * The single primary hold state shown for an order. It covers account locks and their overrides,
 * credit hold, deposit and shipping dues, order and shipping locks, and a past due warning. Each
 * member has the same text as its Name and its Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public enum OrderHoldPrimaryState
{
    /// <summary>
    /// Zero value with empty labels, used when no hold state applies.
    /// </summary>
    [Name(""),
     Description("")]
    None,

    [Name("Account Locked"),
     Description("Account Locked")]
    AccountLocked,

    /// <summary>
    /// The account lock override labels drop the account lock wording, so they read the same as the
    /// AccountLockOverrideState labels.
    /// </summary>
    [Name("Partially Overridden"),
     Description("Partially Overridden")]
    AccountLockPartiallyOverridden,

    [Name("Fully Overridden"),
     Description("Fully Overridden")]
    AccountLockFullyOverridden,

    [Name("Credit Hold"),
     Description("Credit Hold")]
    CreditHold,

    [Name("Overridden"),
     Description("Overridden")]
    Overridden,

    [Name("Deposit Due"),
     Description("Deposit Due")]
    DepositDue,

    [Name("Shipping Due"),
     Description("Shipping Due")]
    ShippingDue,

    /// <summary>
    /// The label reverses the member name: OrderLocked displays as Locked Order.
    /// </summary>
    [Name("Locked Order"),
     Description("Locked Order")]
    OrderLocked,

    [Name("Shipping Locked"),
     Description("Shipping Locked")]
    OrderShippingLocked,

    [Name("Order Lock Overridden"),
     Description("Order Lock Overridden")]
    OrderLockOverridden,

    [Name("Shipping Lock Overridden"),
     Description("Shipping Lock Overridden")]
    OrderShippingLockOverridden,

    [Name("Past Due Warning"),
     Description("Past Due Warning")]
    PastDueWarning,
}
