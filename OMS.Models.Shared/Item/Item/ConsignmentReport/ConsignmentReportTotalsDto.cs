/*
 * Holds a total quantity and a total amount, both zero by default.
 */
namespace OMS.Models.Shared.Item.Item.ConsignmentReport
{
    public class ConsignmentReportTotalsDto
    {
        public decimal TotalQty { get; set; }
        public decimal Total { get; set; }
    }
}
