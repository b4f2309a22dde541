/*
 * Holds the billing address fields and warehouse scope shared by each carrier's credential type.
 * Through IWarehouseOrder, LtlSettingsDto picks the entry for a warehouse by comparing
 * WarehouseId.
 */
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Objects;

namespace OMS.Models.Shared.LtlSettings
{
    public class BaseLtlSettingsDto : IWarehouseOrder
    {
        public bool OverrideCompanyBillingSettings { get; set; }
        public string CompanyName { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressZipCode { get; set; }
        public string BillingAddressCountry { get; set; }
        public string BillingAddressPhone { get; set; }
        /// <summary>
        /// A null value marks the fallback entry that is used when no entry matches the requested
        /// warehouse.
        /// </summary>
        public long? WarehouseId { get; set; }
        public LtlCarrierCompanyNameSource LtlCarrierCompanyNameSource { get; set; }
    }
}
