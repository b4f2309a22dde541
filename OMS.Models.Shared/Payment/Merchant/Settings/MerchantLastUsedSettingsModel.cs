namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    /// <summary>
    /// Merchant access setting last used for a customer at a workstation.
    /// </summary>
    public class MerchantLastUsedSettingsModel
    {
        public DefaultMerchantAccessSettingModel AccessSetting { get; set; }
    }
}
