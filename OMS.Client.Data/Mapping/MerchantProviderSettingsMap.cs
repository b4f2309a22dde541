/*
 * Maps MerchantProviderSettingsEntity to MerchantProviderSettings with the shared client columns.
 * ProviderType is stored as a number through CustomType.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Payment.Merchant.Enums;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class MerchantProviderSettingsMap : ClassMap<MerchantProviderSettingsEntity>
{
    public MerchantProviderSettingsMap()
    {
        Table("[MerchantProviderSettings]");

        this.MapClientBase();

        Map(x => x.ProviderType).CustomType<PaymentProviderType>();
    }
}
