/*
 * Records one merchant transaction for logging: auth code, transaction id, amount, optional
 * customer and warehouse, the raw request and response JSON, and its status and payment type.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class MerchantPaymentLogModel
    {
        public string AuthCode { get; set; }

        public string MerchantTransactionId { get; set; }

        public decimal? Amount { get; set; }

        public long? CustomerId { get; set; }

        public long? WarehouseId { get; set; }

        public string RequestJson { get; set; }

        public string ResponseJson { get; set; }

        public MerchantTransactionStatus TransactionStatus { get; set; }

        public MerchantPaymentType PaymentType { get; set; }
    }
}
