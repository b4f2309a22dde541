/*
 * Names the kinds of restriction an order can carry. Members get display text through Name and
 * Description, and some also get a badge key through AdditionalDescription. Most values are
 * implicit and run from None = 0 up to PastDueShippingLock = 13.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.SaleOrder.Restriction;

/// <summary>
/// AdditionalDescription ties each restriction to a badge key in RestrictionBadgeKeys.
/// </summary>
public enum OrderRestrictionType
{
    /// <summary>
    /// None is 0, so an unset restriction field reads as None.
    /// </summary>
    [Name(""), Description(""),
     AdditionalDescription(Value = RestrictionBadgeKeys.None)]
    None,

    [Name("Account Locked"), Description("Account Locked"),
     AdditionalDescription(Value = RestrictionBadgeKeys.AccountLock)]
    AccountLock,

    [Name("Deposit Due"), Description("Deposit Due"),
     AdditionalDescription(Value = RestrictionBadgeKeys.DepositDue)]
    DepositDue,

    [Name("Past Due"), Description("Past Due"),
     AdditionalDescription(Value = RestrictionBadgeKeys.PastDue)]
    PastDue,

    [Name("Credit Hold"), Description("Credit Hold"),
     AdditionalDescription(Value = RestrictionBadgeKeys.CreditHold)]
    CreditHold,

    /// <summary>
    /// Overridden has no badge key, unlike every other member.
    /// </summary>
    [Name("Overridden"), Description("Overridden")]
    Overridden,

    [Name("Shipping Due"), Description("Shipping Due"),
     AdditionalDescription(Value = RestrictionBadgeKeys.ShippingDue)]
    ShippingDue,

    /// <summary>
    /// OrderLock uses the same badge key as AccountLock, so both show the same badge.
    /// </summary>
    [Name("Locked Order"), Description("Locked Order"),
     AdditionalDescription(Value = RestrictionBadgeKeys.AccountLock)]
    OrderLock,

    [Name("Past Due Warning"), Description("Past Due Warning"),
     AdditionalDescription(Value = RestrictionBadgeKeys.PastDueWarning)]
    PastDueWarning,

    [Name("Contract Out of Balance"), Description("Contract Out of Balance"),
     AdditionalDescription(Value = RestrictionBadgeKeys.ContractLockOutOfBalance)]
    ContractLockOutOfBalance,
    /// <summary>
    /// This member and the three after it, implicitly 10 to 13, carry only a Description: they have
    /// no Name and no badge key.
    /// </summary>
    [Description("Account Deposit")]
    AccountDeposit,
    [Description("Account Past Due")]
    AccountPastDue,
    [Description("Open Lock Override")]
    OpenLockOverride,
    [Description("Past Due Shipping Lock")]
    PastDueShippingLock,
    /// <summary>
    /// OrderLockedForCbd's explicit 14 equals the value it would get implicitly after
    /// PastDueShippingLock (13). Inserting a member above would make two members share 14.
    /// OrderLockedForCbd and Canceled have a Name and a Description but no badge key.
    /// </summary>
    [Name("Order Locked For Cbd"), Description("Order Locked For Cbd")]
    OrderLockedForCbd = 14,
    [Name("Canceled"), Description("Canceled")]
    Canceled = 15,
}
