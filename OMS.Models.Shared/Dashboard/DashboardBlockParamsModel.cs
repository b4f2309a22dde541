using OMS.Shared.Common.Enums.Dashboard;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard
{
    /// <summary>
    /// Settings for one dashboard block. The nullable date fields let a block carry no date
    /// selection at all.
    /// </summary>
    public class DashboardBlockParamsModel
    {
        public DashboardBlockType BlockType { get; set; }
        public DashboardDateType? DateType { get; set; }
        public DashboardDateRangeType? DateRangeType { get; set; }
        /// <summary>
        /// Sales rep, warehouse, customer type and customer lists narrow results; ViewAll is a
        /// separate flag beside them.
        /// </summary>
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public IList<long> WarehouseIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public IList<long> CustomerIds { get; set; }
        public bool ViewAll { get; set; }
        public bool HideExcludeItems { get; set; }
        public bool IncludeProformaInvoices { get; set; }
        public bool ExcludeInReviewInvoices { get; set; }
        /// <summary>
        /// Whether the user may see the sales figures (the revenue tile shows its cost from it).
        /// </summary>
        public bool IsAvailableViewSales { get; set; }
        /// <summary>
        /// With a global business date, the tile keeps today's date instead of BusinessDate.
        /// </summary>
        public bool IgnoreDate { get; set; }
        public DateTime? BusinessDate { get; set; }
        public DashboardChartType? ChartType { get; set; }
    }
}
