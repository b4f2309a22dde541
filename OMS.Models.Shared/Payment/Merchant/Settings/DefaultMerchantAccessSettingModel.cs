/*
 * Describes a default merchant access setting: merchant and ACH support, the chosen provider and
 * access setting among the available ones, the warehouses it covers, a setting type, and flags for
 * reusing the last merchant and auto-charging.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    public class DefaultMerchantAccessSettingModel
    {
        public bool SupportMerchant { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public IList<MerchantAccessSettingShortModel> AvailableAccessSetting { get; set; }

        public bool SupportAch { get; set; }

        /// <summary>
        /// Warehouses the setting applies to; empty means all of them.
        /// </summary>
        public IList<long> WarehouseIds { get; set; } = new List<long>();

        public bool UseLastUsedMerchant { get; set; }

        public bool UseAutoCharge { get; set; }

        public string SettingType { get; set; }
    }
}
