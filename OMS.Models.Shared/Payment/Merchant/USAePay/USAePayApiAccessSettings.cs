/*
 * Adds USAePay key, PIN and base URL, and blocks a setting by prefixing its key with '!'.
 */
using OMS.Models.Shared.Payment.Merchant.Settings;

namespace OMS.Models.Shared.Payment.Merchant.USAePay
{
    public class USAePayApiAccessSettings : MerchantAccessSettingShortModel
    {
        public string ApiKey { get; set; }

        public string ApiPin { get; set; }

        public string BaseUrl { get; set; }

        public override void Block()
        {
            if (string.IsNullOrEmpty(this.ApiKey))
            {
                return;
            }

            // Each call adds one more '!', so two calls give '!!abc'.
            this.ApiKey = "!" + this.ApiKey;
        }

        public override void Unblock()
        {
            // Null, empty or unprefixed keys stay unchanged; otherwise one '!' is removed.
            if (string.IsNullOrEmpty(this.ApiKey) || !this.ApiKey.StartsWith("!"))
            {
                return;
            }

            this.ApiKey = this.ApiKey.Substring(1);
        }
    }
}
