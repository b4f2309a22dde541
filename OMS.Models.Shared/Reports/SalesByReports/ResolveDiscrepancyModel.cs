/*
 * A request names a sale order, a discrepancy amount and invoice ids; the response carries only an
 * error message.
 */
namespace OMS.Models.Shared.Reports.SalesByReports
{
    public class ResolveDiscrepancyModel
    {
        public long? SaleOrderId { get; set; }
        public decimal Discrepancy { get; set; }
        public IList<long> InvoiceIds { get; set; }
    }

    public class ResolveDiscrepancyResponseModel
    {
        public string ErrorMessage { get; set; }
    }
}
