/*
 * Applies an amount to one invoice as a receive-payment transaction of the given
 * ReceivePaymentTransactionType.
 */
using OMS.Shared.Common.Enums.Payment;

namespace OMS.Models.Shared.Payment.Save
{
    public class ReceivePaymentTransactionContract
    {
        public long InvoiceId { get; set; }

        public decimal Amount { get; set; }

        public ReceivePaymentTransactionType ReceivePaymentTransactionType { get; set; }
    }
}
