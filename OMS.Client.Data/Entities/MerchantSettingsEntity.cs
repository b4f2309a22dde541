/*
 * Cached general merchant settings whose Json holds GeneralMerchantSettings. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Payment.Merchant;

namespace OMS.Client.Data.Entities;

public class MerchantSettingsEntity : ClientBaseEntity<GeneralMerchantSettings>
{
    public MerchantSettingsEntity()
    {}
}
