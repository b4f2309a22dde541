/*
 * A voucher part of a payment, adding the voucher id to PaymentBaseContract.
 */
namespace OMS.Models.Shared.Payment.Save
{
    public class PaymentVoucherContract : PaymentBaseContract
    {
        public long VoucherId { get; set; }
    }
}
