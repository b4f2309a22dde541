/*
 * Cardknox API access settings with a key, versions, software details, a base URL and gateways.
 * Block and Unblock add or remove a leading '!' on Key and skip a null or empty key.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Settings;

namespace OMS.Models.Shared.Payment.Merchant.Cardknox;

public class CardknoxApiAccessSettings : MerchantAccessSettingShortModel
{
    public string Key { get; set; }
    public string Version { get; set; }
    public string SoftwareName { get; set; }
    public string SoftwareVersion { get; set; }
    public string BaseUrl { get; set; }
    public string Gateway { get; set; }
    public string ReportGateway { get; set; }

    /// <summary>
    /// Each call prepends one '!': 'k1' becomes '!k1', and a second call gives '!!k1'.
    /// </summary>
    public override void Block()
    {
        if (string.IsNullOrEmpty(this.Key))
        {
            return;
        }
        this.Key = "!" + this.Key;
    }

    /// <summary>
    /// Strips one leading '!' and does nothing when Key does not start with one.
    /// </summary>
    public override void Unblock()
    {
        if (string.IsNullOrEmpty(this.Key) || !this.Key.StartsWith("!"))
        {
            return;
        }
        this.Key = this.Key.Substring(1);
    }
}
