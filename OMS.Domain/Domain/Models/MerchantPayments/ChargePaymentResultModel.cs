/*
 * Result of a charge request: transaction id, status, amount, optional card type and the merchant
 * operation's result, all settable after creation.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.MerchantPayments
{
    public class ChargePaymentResultModel
    {
        public string Id { get; set; }

        public MerchantTransactionStatus Status { get; set; }

        public decimal Amount { get; set; }

        public CreditCardTypes? CreditCardType { get; set; }

        public MerchantOperationResult MerchantOperationResult { get; set; }
    }
}
