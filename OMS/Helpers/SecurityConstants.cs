using OMS.Shared.Common.Enums;

namespace OMS
{
    /// <summary>
    /// The permission codes that name a rule rather than a screen.
    /// </summary>
    public static class SecurityConstants
    {
        /// <summary>
        /// Printing the number of copies the company settings ask for (network copies).
        /// </summary>
        public const UserRoles UseNetworkCopiesRule = UserRoles.UseNetworkCopies;
    }
}
