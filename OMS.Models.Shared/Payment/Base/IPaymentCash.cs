namespace OMS.Models.Shared.Payment.Base
{
    /// <summary>
    /// IPaymentCash interface
    /// </summary>
    public interface IPaymentCash : IPaymentPartBase
    {
        /// <summary>
        /// Check Number
        /// </summary>
        public string CheckNumber { get; set; }
    }
}
