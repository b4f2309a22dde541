using System;

namespace OMS.Models.Shared.Payment.Base
{
    /// <summary>
    /// IPaymentPartBase interface
    /// </summary>
    public interface IPaymentPartBase
    {
        /// <summary>
        /// Receive Payment Id
        /// </summary>
        public long ReceivePaymentId { get; set; }

        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Create date
        /// </summary>
        public DateTime CreateDate { get; set; }
    }
}
