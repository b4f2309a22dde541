/*
 * Order totals as non-nullable decimals: amount, open balance, payments, sales, returns, checks,
 * tax, and the balance still to ship. Each is zero when not set.
 */
namespace OMS.Models.Shared
{
    public class OrderBalancesDto
    {
        public decimal TotalAmount { get; set; }
        public decimal TotalOpenBalance { get; set; }
        public decimal TotalPayment { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalReturns { get; set; }
        public decimal TotalChecks { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalBalanceToShip { get; set; }
    }
}
