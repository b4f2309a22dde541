/*
 * Extends the base payment with merchant details: the transaction id, the access setting id, the
 * provider type and the operation result.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;

namespace OMS.Domain.Models.Payment
{
    public class MerchantPaymentBaseModel : PaymentBaseModel
    {
        public string MerchantTransactionId { get; set; }
        public string MerchantAccessSettingId { get; set; }
        public PaymentProviderType MerchantProviderType { get; set; }
        public MerchantOperationResult MerchantInfo { get; set; }
    }
}
