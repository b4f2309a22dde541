/*
 * Save request that links a merchant settings entry, given by settings id string and provider
 * type, to an optional warehouse, with a default flag.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Settings.Save
{
    public class StoreMerchantSettingSaveContract : BaseDto
    {
        public long? WarehouseId { get; set; }
        public PaymentProviderType ProviderType { get; set; }
        public string SettingsId { get; set; }
        public bool Default { get; set; }
    }
}
