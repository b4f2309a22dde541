/*
 * Checks a two-factor code for a user identified by numeric id.
 */
namespace OMS.Models.Shared.Auth.TwoFactorAuth
{
    public class CheckTwoFactorAuthCodeModel
    {
        public long UserId { get; set; }

        public string Code { get; set; }
    }
}
