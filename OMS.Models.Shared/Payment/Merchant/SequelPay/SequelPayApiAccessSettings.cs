/*
 * SequelPay API access settings with a login, password and base URL. Block and Unblock add or
 * remove one leading '!' on Login and skip a null or empty value.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;

namespace OMS.Models.Shared.Payment.Merchant.SequelPay
{
    public class SequelPayApiAccessSettings : MerchantAccessSettingShortModel
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string BaseUrl { get; set; }

        /// <summary>
        /// Login 'user' becomes '!user', and each further call prepends another '!'.
        /// </summary>
        public override void Block()
        {
            if (string.IsNullOrEmpty(this.Login))
            {
                return;
            }
            this.Login = "!" + this.Login;
        }

        /// <summary>
        /// Only a Login that starts with '!' changes, and it loses just that first character.
        /// </summary>
        public override void Unblock()
        {
            if (string.IsNullOrEmpty(this.Login) || !this.Login.StartsWith("!"))
            {
                return;
            }
            this.Login = this.Login.Substring(1);
        }
    }
}
