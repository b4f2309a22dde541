using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Payment.Merchant.Enums
{

    /// <summary>
    /// Operation types for merchant system
    /// </summary>
    public enum MerchantTransactionCommands
    {
        /// <summary>
        /// Action: Captured, settled, voided, refunded
        /// </summary>
        [Description("Charged")]
        [StatusColor("#4CAF50")]
        Charged = 0,

        /// <summary>
        /// Action: Authorized, captured, settled, voided  
        /// </summary>
        [Description("Authorized")]
        [StatusColor("#2196F3")]
        Authorized = 1,

        /// <summary>
        /// Commands: Refund
        /// </summary>
        [Description("Refund")]
        [StatusColor("#F44336")]
        Refund = 2
    }
}
