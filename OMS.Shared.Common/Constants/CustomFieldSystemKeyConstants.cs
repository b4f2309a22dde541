/*
 * System keys for custom fields; each value equals its own constant's name.
 */
namespace OMS.Shared.Common.Constants
{
    public class CustomFieldSystemKeyConstants
    {
        public const string CreditAuthorizationNum = nameof(CreditAuthorizationNum);
        public const string DoItBestMemberNumber = nameof(DoItBestMemberNumber);
    }
}
