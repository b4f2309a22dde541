/*
 * Asks for a two-factor code to be sent to a login by the chosen method.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Auth.TwoFactorAuth
{
    public class SendTwoFactorAuthCodeByLoginModel
    {
        public string Login { get; set; }

        public TwoFactorSecurityMethod Method { get; set; }
    }
}
