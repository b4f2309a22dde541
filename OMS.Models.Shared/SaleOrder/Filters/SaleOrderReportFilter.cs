using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.SaleOrder.Filters
{
    /// <summary>
    /// Используется для фильтрации отчета на вкладке продаж.
    /// </summary>
    public class SaleOrderReportFilter : ReportFilter<SaleOrderFilter>
    {
        /// <summary>
        /// Set on top of the base SaleOrderFilter, so these flags only shape the report output.
        /// </summary>
        public bool ShowCOGAndNet { get; set; }
        public bool ShowItems { get; set; }
        public bool FromRequestTab { get; set; }
    }
}
