using System.ComponentModel;

namespace OMS.Models.Shared.Payment.Merchant.Enums
{
    /// <summary>
    /// Processing info after communication with payment system provider
    /// </summary>
    public enum MerchantTransactionProcessingType
    {
        /// <summary>
        /// None is 0 and has no Description, unlike Api and Terminal.
        /// </summary>
        None = 0,
        [Description("Api")]
        Api = 1,
        [Description("Terminal")]
        Terminal = 2,

        [Description("Sale")]
        Sale = 3
    }
}
