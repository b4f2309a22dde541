/*
 * Pairs a quote request filter with the names of the columns to include in an Excel report.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Filter;

namespace OMS.Models.Shared.QuoteRequest {
    public class QuoteRequestExcelReportContract {
        public QuoteRequestFilter Filter { get; set; }

        public IList<string> VisibleColumns { get; set; }
    }
}
