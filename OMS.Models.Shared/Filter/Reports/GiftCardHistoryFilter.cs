/*
 * Adds only a Copy method to the base report filter for gift card history queries.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports;

public class GiftCardHistoryFilter : BaseReportFilter
{
	/// <summary>
	/// The copy takes the number, dates, ordering, query, paging offset and update range. Its Ids
	/// list is the source's own instance, not a new list.
	/// </summary>
	public GiftCardHistoryFilter Copy()
	{
		return new GiftCardHistoryFilter
		{
			Number = Number,
			DateFrom = DateFrom,
			DateTo = DateTo,
			OrderBy = OrderBy,
			IsExtendedSearch = IsExtendedSearch,
			OrderDirection = OrderDirection,
			Query = Query,
			Skip = Skip,
			UpdatedFrom = UpdatedFrom,
			UpdatedTo = UpdatedTo,
			Ids = Ids
		};
	}
}
