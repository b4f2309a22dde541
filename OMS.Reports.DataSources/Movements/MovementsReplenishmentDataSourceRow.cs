/*
 * Report row built on BaseReportRow that holds the replenishment lines, a nullable Date and one
 * bool per optional column. Each flag reads false until the caller sets it.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Movements
{
	[HighlightedClass]
	public class MovementsReplenishmentDataSourceRow: BaseReportRow
	{
		[HighlightedMember] public DateTime? Date { get; set; }
		[HighlightedMember] public MovementsReplenishmentDataSourceItemRow[] Items { get; set; }
		[HighlightedMember] public bool ShowNameColumn { get; set; }
		[HighlightedMember] public bool ShowDescriptionColumn { get; set; }
		[HighlightedMember] public bool ShowStoreFromColumn { get; set; }
		[HighlightedMember] public bool ShowStoreToColumn { get; set; }
		[HighlightedMember] public bool ShowFromLocation { get; set; }
		[HighlightedMember] public bool ShowQtyOnFromLocation { get; set; }
		[HighlightedMember] public bool ShowToLocation { get; set; }
		[HighlightedMember] public bool ShowQtyOnToLocation { get; set; }
		[HighlightedMember] public bool ShowMoveQty { get; set; }
	}
}
