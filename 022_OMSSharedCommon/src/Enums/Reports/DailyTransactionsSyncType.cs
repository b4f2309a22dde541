namespace OMS.Shared.Common.Enums.Reports
{
    /// <summary>
    /// None is 0, so an unset value means no sync document type.
    /// </summary>
    public enum DailyTransactionsSyncType
    {
        None = 0,
        SalesReceipt = 1,
        Invoice = 2,

        // Read by the code, not declared in the first commit: values continue after the highest.
        AllTransactions = 3,
        Invoices = Invoice
    }
}
