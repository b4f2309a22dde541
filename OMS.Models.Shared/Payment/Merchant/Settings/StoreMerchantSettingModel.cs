/*
 * Links one warehouse to a merchant access setting, with provider, chosen setting, default flag
 * and the choices available.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    public class StoreMerchantSettingModel : BaseDto
    {
        /// <summary>
        /// Newtonsoft.Json skips this id, so JSON carries only the Warehouse object.
        /// </summary>
        [JsonIgnore]
        public long? WarehouseId { get; set; }

        public NameDto Warehouse { get; set; }

        public PaymentProviderType? ProviderType { get; set; }

        public string SettingsId { get; set; }

        public MerchantAccessSettingShortModel Settings { get; set; }

        public bool Default { get; set; }

        public IList<MerchantAccessSettingShortModel> AvailableSettings { get; set; }
    }
}
