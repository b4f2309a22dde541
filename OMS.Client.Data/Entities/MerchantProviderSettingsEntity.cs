/*
 * A cached merchant provider settings record whose Json holds a MerchantSettingModel. Its
 * ProviderType column records which payment provider the settings belong to.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;

namespace OMS.Client.Data.Entities;

public class MerchantProviderSettingsEntity : ClientBaseEntity<MerchantSettingModel>
{
    public virtual PaymentProviderType ProviderType { get; set; }

    public MerchantProviderSettingsEntity()
        : base()
    {}
}
