using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    /// <summary>
    /// Base company entity for payment settings
    /// </summary>
    public interface ICompanyMerchantSettings
    {
        /// <summary>
        /// Id
        /// </summary>
        long? Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// API provider type
        /// </summary>
        PaymentProviderType ProviderType { get; set; }

        /// <summary>
        /// Is active
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Api Access JSON
        /// </summary>
        string ApiAccessJson { get; set; }

        /// <summary>
        /// Additional settings Json
        /// </summary>
        string AdditionalSettingsJson { get; set; }
    }
}
