/*
 * Checks a two-factor code for a user identified by login.
 */
namespace OMS.Models.Shared.Auth.TwoFactorAuth
{
    public class CheckTwoFactorAuthCodeByLoginModel
    {
        public string Login { get; set; }

        public string Code { get; set; }
    }
}
