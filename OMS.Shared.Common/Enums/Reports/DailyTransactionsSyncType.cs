/*
 * Selects which transactions a daily sync covers; AllTransactions is 3, listed apart from the
 * single kinds.
 */
namespace OMS.Shared.Common.Enums.Reports
{
    public enum DailyTransactionsSyncType
    {
        None = 0,
        SalesReceipt = 1,
        Invoice = 2,

        AllTransactions = 3,
    }
}
