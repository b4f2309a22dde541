using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.Invoice
{
    /// <summary>
    /// Invoice report options on top of the general invoice filter.
    /// </summary>
    public class InvoiceReportFilter : ReportFilter<InvoiceFilter>
    {
        /// <summary>
        /// Add Cost of Goods and Net 
        /// </summary>
        public bool ShowCOGAndNet { get; set; }

        public bool ShowItems { get; set; }
    }
}
