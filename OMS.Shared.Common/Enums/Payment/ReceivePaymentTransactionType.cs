namespace OMS.Shared.Common.Enums.Payment
{
    /// <summary>
    /// The receive payment transaction type
    /// </summary>
    public enum ReceivePaymentTransactionType
	{
        /// <summary>
        /// The default option
        /// </summary>
		Default = 0,

        /// <summary>
        /// The refund option
        /// </summary>
		Refund = 1
	}
}
