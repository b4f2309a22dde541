/*
 * Asks for a two-factor code to be sent to a user id by the chosen method.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Auth.TwoFactorAuth
{
    public class SendTwoFactorAuthCodeModel
    {
        public long UserId { get; set; }

        public TwoFactorSecurityMethod Method { get; set; }
    }
}
