namespace OMS.Shared.Common.Enums.Payment
{
    /// <summary>
    /// The credit payment type
    /// </summary>
    public enum CreditPaymentType
    {
        /// <summary>
        /// The credit option
        /// </summary>
        Credit = 0,

        /// <summary>
        /// The journal entry option
        /// </summary>
        JournalEntry = 1,
        BillBulkPayment = 2,
    }
}
