/*
 * Summarizes a sale order's restrictions for display. It holds a primary restriction type with its
 * label, the account lock view, and deposit and shipping amounts due with labels. It adds
 * past-due, credit hold and credit limit flags, override state, contract lock balance figures, and
 * approval states for admin and shipping payment. The amounts are nullable, so an unset value can
 * be told apart from zero.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class OrderRestrictionInfoDto
{
    public OrderRestrictionType Primary { get; set; }

    public string PrimaryLabel { get; set; }

    public AccountLockVisibilityDto AccountLock { get; set; }

    public decimal? DepositDue { get; set; }

    public string DepositDueLabel { get; set; }

    public decimal? ShippingDue { get; set; }

    public string ShippingDueLabel { get; set; }

    public bool PastDue { get; set; }

    public bool RefreshedPastDue { get; set; }

    public string RefreshedPastDueLabel { get; set; }

    public string RefreshedPastDueTooltip { get; set; }

    public bool CreditHold { get; set; }

    public bool OverCreditLimit { get; set; }

    public bool IsOverridden { get; set; }

    public bool IsOverrideAdminApproved { get; set; }

    public bool IsContractLocked { get; set; }

    public bool ContractLockOutOfBalance { get; set; }

    public decimal? ContractLockedTotal { get; set; }

    public decimal? ContractLockDifference { get; set; }

    public bool WaitingForAdminApproval { get; set; }

    public SaleOrderProcessingApprovalState AdminApprovalState { get; set; }

    public bool ShippingPaymentRequired { get; set; }

    public SaleOrderProcessingApprovalState ShippingApprovalState { get; set; }
}
