/*
 * Report row built on BaseReportRow that holds the history lines as an array.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Movements
{
	[HighlightedClass]
	public class MovementsHistoryDataSourceRow: BaseReportRow
	{
		[HighlightedMember] public MovementsHistoryDataSourceItemRow[] Items { get; set; }
	}
}
