/*
 * Identifies a merchant transaction by provider, access setting and transaction id, plus an
 * optional amount, when asking whether it can be voided.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class MerchantPaymentCanVoidModel
    {
        public decimal? Amount { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public string TransactionId { get; set; }
    }
}
