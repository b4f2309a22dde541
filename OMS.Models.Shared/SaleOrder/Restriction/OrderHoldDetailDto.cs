/*
 * Gathers why a sale order is held: order and customer identity, a primary state, a flag for each
 * kind of hold or override, and the override's reason, user and time. It also holds nested details
 * for the order lock, account lock, credit hold, its override and payment due. Three computed
 * properties turn the account lock into display flags.
 */
using System;

using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class OrderHoldDetailDto
{
    public long SaleOrderId { get; set; }

    public string OrderNumber { get; set; }

    public long CustomerId { get; set; }

    public string CustomerName { get; set; }

    public string WarehouseName { get; set; }

    public OrderHoldPrimaryState PrimaryState { get; set; }

    public bool HasAccountLock { get; set; }

    public bool HasCreditHold { get; set; }

    public bool HasOverCreditLimit { get; set; }

    public bool RefreshedPastDue { get; set; }

    public string RefreshedPastDueTooltip { get; set; }

    public bool HasCreditHoldOverride { get; set; }

    public bool IsOverrideAdminApproved { get; set; }

    public bool HasAnyOverride { get; set; }

    public bool OverrideIsHistorical { get; set; }

    public string OverrideReason { get; set; }

    public string OverriddenByUserName { get; set; }

    public DateTime? OverriddenAt { get; set; }

    public bool HasOrderLock { get; set; }

    public OrderLockDetailDto OrderLock { get; set; }

    public AccountLockDetailDto AccountLock { get; set; }

    /// <summary>
    /// True only when AccountLock is non-null and its IsShippingScopeOnly is true, so a null
    /// AccountLock gives false.
    /// </summary>
    public bool AccountLockIsShippingScopeOnly =>
        AccountLock is { IsShippingScopeOnly: true };

    /// <summary>
    /// HasAccountLock is set separately from AccountLock. When it is true, exactly one of this and
    /// ShowShippingOverriddenBullet is true, chosen by AccountLockIsShippingScopeOnly. When it is
    /// false, both are false. For example, a null AccountLock with HasAccountLock true selects this
    /// bullet.
    /// </summary>
    public bool ShowAccountLockOverriddenBullet => HasAccountLock && !AccountLockIsShippingScopeOnly;

    public bool ShowShippingOverriddenBullet => HasAccountLock && AccountLockIsShippingScopeOnly;

    public CreditHoldDetailDto CreditHold { get; set; }

    public CreditHoldOverrideDto CreditHoldOverride { get; set; }

    public bool HasPaymentDue { get; set; }

    public OrderPaymentDueDetailDto PaymentDue { get; set; }
}
