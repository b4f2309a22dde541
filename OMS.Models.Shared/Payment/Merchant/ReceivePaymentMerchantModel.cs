/*
 * Describes the merchant side of a received payment: card details or ACH check details, status,
 * amount, memo, provider and access setting, the transaction id and an optional reserved amount.
 * The guest-pay region adds company name, email, phone and an auto-charge flag, and Type gives the
 * payment kind.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class ReceivePaymentMerchantModel : BaseDto
    {
        public string CreditCardInfo { get; set; }

        public CustomerCreditCardDto CreditCard { get; set; }

        public MerchantTransactionStatus Status { get; set; }

        public decimal Amount { get; set; }

        public string Memo { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public string TransactionId { get; set; }

        public decimal? ReservedAmount { get; set; }

        #region Guest Pay

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public bool AutomaticallyCharge { get; set; }

        #endregion

        #region ACH info

        public string CheckNumber { get; set; }

        public string RoutingNumber { get; set; }

        public string AccountNumber { get; set; }

        public string NameOnAccount { get; set; }

        #endregion

        public MerchantPaymentType Type { get; set; }
    }
}
