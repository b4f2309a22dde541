/*
 * Holds one named decimal amount and, unlike most rows here, carries no Highlighted attributes.
 */
namespace OMS.Reports.DataSources.SaleOrderReport
{
    public class SaleOrderExpensesRow
    {
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }
}
