namespace OMS.Models.Shared.Payment.Base
{
    /// <summary>
    /// IPaymentCheck interface
    /// </summary>
    public interface IPaymentCheck : IPaymentPartBase
    {
        /// <summary>
        /// Check Number
        /// </summary>
        public string CheckNumber { get; set; }
    }
}
