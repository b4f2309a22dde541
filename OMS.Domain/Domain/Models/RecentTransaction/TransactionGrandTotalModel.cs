namespace OMS.Domain.Models.RecentTransaction
{
    /// <summary>
    /// Grand total figures of a transaction with cost and profit against sales orders.
    /// </summary>
    public class TransactionGrandTotalModel
    {
        public decimal TotalItems { get; set; }

        public decimal TotalExpense { get; set; }

        public decimal TotalOtherExpense { get; set; }

        public decimal TotalCostForItemsOnSo { get; set; }

        public decimal TotalExpenseForItemsOnSo { get; set; }

        public decimal TotalSo { get; set; }

        public decimal TotalProfit { get; set; }

        public decimal TotalProfitPercent { get; set; }

        public bool HasItemWithoutSO { get; set; }
    }
}
