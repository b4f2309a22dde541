/*
 * Kebab-case keys that identify restriction badges. Overridden uses the same string as
 * AccountLockBannerStateKeys.Overridden, so the two can be compared directly.
 */
namespace OMS.Models.Shared.SaleOrder.Restriction;

public static class RestrictionBadgeKeys
{
    public const string None = "";
    public const string AccountLock = "account-lock";
    public const string Overridden = "overridden";
    public const string ApprovedOverride = "approved-override";
    public const string DepositDue = "deposit-due";
    public const string ShippingDue = "shipping-due";
    public const string PastDue = "past-due";
    public const string CreditHold = "credit-hold";
    public const string PastDueWarning = "past-due-warning";
    public const string ContractLock = "contract-lock";
    public const string ContractLockOutOfBalance = "contract-lock-out-of-balance";
}
