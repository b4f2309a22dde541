using OMS.Domain.Models.Deposit;
using PaymentType = OMS.Shared.Common.Enums.PaymentType;

namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// One part of a received payment: its kind, its value and the part details of that kind.
    /// </summary>
    public class PaymentTransactionAppliedModel
    {
        public PaymentType PaymentType { get; set; }
        public decimal Value { get; set; }
        public DepositModel Deposit { get; set; }
        public PaymentCreditCardModel CreditCard { get; set; }
        public PaymentCheckModel Check { get; set; }
        public PaymentGiftCardModel GiftCard { get; set; }
        public PaymentVoucherModel Voucher { get; set; }
    }
}
