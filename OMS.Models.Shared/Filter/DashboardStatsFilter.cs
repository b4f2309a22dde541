/*
 * Adds lists of sales rep, alt sales rep and customer type ids to the report filter base. It also
 * adds five boolean flags, which all default to false when not sent.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Filter for dashboard stats queries (SalesReceived section).
/// </summary>
public class DashboardStatsFilter : BaseReportFilter
{
	public IList<long> SalesRepIds { get; set; }

	public IList<long> AltSalesRepIds { get; set; }

	public IList<long> CustomerTypeIds { get; set; }

	public bool ViewAll { get; set; }

	public bool HideExcludeItems { get; set; }

	public bool ExcludeProforma { get; set; }

	public bool ExcludeInReview { get; set; }
}
