/*
 * Holds one sale order expense's optional margin and amount; ToString yields the expense name,
 * which may be null.
 */
namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveQuoteExpenseMarginInfoDto
    {
        public long SaleOrderExpenseId { get; set; }

        public decimal? Margin { get; set; }

        public decimal? ExpenseAmount { get; set; }

        public string ExpenseName { get; set; }

        public override string ToString() => ExpenseName;
    }
}
