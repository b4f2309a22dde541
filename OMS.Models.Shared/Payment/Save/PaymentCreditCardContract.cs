/*
 * One card part of a payment, adding to PaymentBaseContract the card type, stored card id, fee,
 * merchant result and deposit target.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Results;

namespace OMS.Models.Shared.Payment.Save
{
    public class PaymentCreditCardContract : PaymentBaseContract
    {
        public CreditCardTypes CardType { get; set; }


        public long? CreditCardId { get; set; }

        public long? VendorCreditCardChartOfAccountId { get; set; }

        public decimal? CreditCardChargePercent { get; set; }

        /// <summary>
        /// GetNewPaymentAmount in PaymentForOrderContract subtracts this from Amount for new card
        /// parts, so a null fee subtracts nothing.
        /// </summary>
        public decimal? CreditCardChargeAmount { get; set; }

        public string MerchantTransactionId { get; set; }

        public MerchantOperationResult MerchantInfo { get; set; }

        #region Deposit to account

        public long? DepositToChartOfAccountId { get; set; }

        public long? DepositVendorId { get; set; }

        #endregion
    }
}
