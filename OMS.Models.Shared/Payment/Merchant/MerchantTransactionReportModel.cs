/*
 * One row of a merchant transaction report: auth code, masked card number, transaction number,
 * card type, name, amount, check number and the payment type.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class MerchantTransactionReportModel
    {
        public string AuthCode { get; set; }

        public string MaskedCardNumber { get; set; }

        public string TransactionNumber { get; set; }

        public string CardType { get; set; }

        public string Name { get; set; }

        public decimal Amount { get; set; }

        public string CheckNumber { get; set; }

        public MerchantPaymentType Type { get; set; }
    }
}
