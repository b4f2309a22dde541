/*
 * Two-factor delivery methods; Email is 0, the default.
 */
namespace OMS.Shared.Common.Enums
{
    public enum TwoFactorSecurityMethod
    {
        Email,
        Phone
    }
}
