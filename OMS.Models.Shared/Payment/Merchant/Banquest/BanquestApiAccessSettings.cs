/*
 * Banquest API access settings whose Block and Unblock add or remove a leading '!' on
 * ApiSourceKey, and leave a null or empty key unchanged.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Settings;

namespace OMS.Models.Shared.Payment.Merchant.Banquest;

public class BanquestApiAccessSettings : MerchantAccessSettingShortModel
{
    public string ApiSourceKey { get; set; }
    public string ApiPin { get; set; }
    public string BaseUrl { get; set; }

    /// <summary>
    /// Each call prepends one '!', so 'abc' becomes '!abc' and a second call gives '!!abc'.
    /// </summary>
    public override void Block()
    {
        if (string.IsNullOrEmpty(this.ApiSourceKey))
        {
            return;
        }
        this.ApiSourceKey = "!" + this.ApiSourceKey;
    }

    /// <summary>
    /// Removes exactly one leading '!', so '!abc' returns to 'abc' and '!!abc' becomes '!abc'.
    /// </summary>
    public override void Unblock()
    {
        if (string.IsNullOrEmpty(this.ApiSourceKey) || !this.ApiSourceKey.StartsWith("!"))
        {
            return;
        }
        this.ApiSourceKey = this.ApiSourceKey.Substring(1);
    }
}
