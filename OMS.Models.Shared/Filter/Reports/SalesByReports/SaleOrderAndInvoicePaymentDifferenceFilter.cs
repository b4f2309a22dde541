using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.SalesByReports
{
    /// <summary>
    /// Criteria for comparing sale order payments with invoice payments.
    /// </summary>
    public class SaleOrderAndInvoicePaymentDifferenceFilter : BaseReportFilter
    {
        public string SaleOrderNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public bool Discrepancy { get; set; }
        /// <summary>
        /// Each From/To pair is nullable so either end can be left open. For example, From 10 with
        /// To null means 10 and up.
        /// </summary>
        public decimal? DiscrepancyFromNumber { get; set; }
        public decimal? DiscrepancyToNumber { get; set; }
        public decimal? OpenBalanceFromNumber { get; set; }
        public decimal? OpenBalanceToNumber { get; set; }
        /// <summary>
        /// Elements are nullable longs, so the list itself may carry null entries.
        /// </summary>
        public List<long?> SaleOrderIds { get; set; }

        /// <summary>
        /// A copy of the filter to send, so a request holds the values of the moment it was made.
        /// </summary>
        public SaleOrderAndInvoicePaymentDifferenceFilter GetFilter()
        {
            return OMS.Shared.Common.Extensions.ObjectExtensions.DeepClone(this);
        }
    }
}
