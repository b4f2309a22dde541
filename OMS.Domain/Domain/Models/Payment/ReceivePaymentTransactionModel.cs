/*
 * Holds one transaction of a received payment: id, amount, a check flag, transaction type, payment
 * and credit amounts, business object type, owner, and an optional write-off amount with its
 * account. Nothing here relates Amount to PaymentAmount or CreditAmount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Payment;
namespace OMS.Domain.Models.Payment
{
    public class ReceivePaymentTransactionModel
    {
        public long? Id { get; set; }
        public decimal Amount { get; set; }
        public bool IsCheck { get; set; }
        public ReceivePaymentTransactionType ReceivePaymentTransactionType { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public BusinessObjectType Type { get; set; }
        public long? OwnerId { get; set; }
        public decimal? WriteOffAmount { get; set; }
        public NameDto WriteOffChartOfAccount { get; set; }
    }
}
