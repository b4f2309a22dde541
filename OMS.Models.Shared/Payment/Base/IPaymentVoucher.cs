namespace OMS.Models.Shared.Payment.Base
{
    /// <summary>
    /// IPaymentVoucher interface
    /// </summary>
    public interface IPaymentVoucher : IPaymentPartBase
    {
        /// <summary>
        /// Voucher ID
        /// </summary>
        public long VoucherId { get; set; }

        /// <summary>
        /// Voucher number
        /// </summary>
        public string VoucherNumber { get; set; }
    }
}
