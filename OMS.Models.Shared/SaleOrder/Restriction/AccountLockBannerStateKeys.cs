/*
 * Lowercase string keys that name the account lock banner states.
 */
namespace OMS.Models.Shared.SaleOrder.Restriction;

public static class AccountLockBannerStateKeys
{
    public const string Locked = "locked";
    public const string Overridden = "overridden";
    public const string Approved = "approved";
}
