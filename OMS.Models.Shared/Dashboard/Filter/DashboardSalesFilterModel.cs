/*
 * Extends the base report filter for dashboard sales queries. It takes an optional date range,
 * lists of sales rep, AltSalesRepIds and customer type ids, and flags for what to include or show.
 * Each period from day to year has its own optional range type, so each period can be set
 * separately.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Dashboard;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.Filter;

public class DashboardSalesFilterModel : BaseReportFilter
{
    public DateTime? DateRangeStart { get; set; }
    public DateTime? DateRangeEnd { get; set; }
    public IList<long> SalesRepIds { get; set; }
    public IList<long> AltSalesRepIds { get; set; }
    /// <summary>
    /// This list is spelled CustomerTypesIds, while the block parameter model uses CustomerTypeIds.
    /// </summary>
    public IList<long> CustomerTypesIds { get; set; }
    public bool ViewAll { get; set; }
    public bool HideExcludeItems { get; set; }
    public DashboardDateRangeType? DayDateRangeType { get; set; }
    public DashboardDateRangeType? WeekDateRangeType { get; set; }
    public DashboardDateRangeType? MonthDateRangeType { get; set; }
    public DashboardDateRangeType? QuarterDateRangeType { get; set; }
    public DashboardDateRangeType? YearDateRangeType { get; set; }
    public bool IncludeProformaInvoices { get; set; }
    public bool ExcludeInReviewInvoices { get; set; }
    public bool ShowCost { get; set; }
}
