/*
 * Lists payment system kinds, each pinned to an explicit number so stored values stay stable, with
 * a Description attribute holding display text.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Payment.Merchant.Enums
{
    /// <summary>
    /// Payment system type
    /// </summary>
    public enum PaymentProviderType
    {
        /// <summary>
        /// None is 0 and its Description is an empty string.
        /// </summary>
        [Description("")]
        None = 0,

        /// <summary>
        /// The Description spells CardKnox with a capital K, so text read from the attribute
        /// differs in case from the member name.
        /// </summary>
        [Description("CardKnox")]
        Cardknox = 1,

        [Description("USAePay")]
        USAePay = 2,

        [Description("SequelPay")]
        SequelPay = 3,

        [Description("Banquest")]
        Banquest = 4,

        [Description("First Data Val2")]
        FirstdataVal2 = 5,

        /// <summary>
        /// No member uses 6, 7 or 8; GeneralSettings jumps to 9.
        /// </summary>
        [Description("General Settings")]
        GeneralSettings = 9,

        [Description("Demo")]
        Demo = 10,

        [Description("Pay By Link")]
        PayByLink = 11,
        [Description("Card Connect")]
        CardConnect = 12,
        [Description("Link")]
        Link = 13,
        [Description("Payeezy Payments")]
        PayeezyPayments = 14,
        [Description("Converge")]
        Converge = 15,
        [Description("Solipay")]
        Solipay = 16,
        /// <summary>
        /// PayPal, at 17, is the highest value.
        /// </summary>
        [Description("PayPal")]
        PayPal = 17,
    }
}
