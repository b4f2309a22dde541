/*
 * One line of a replenishment movements report. It holds what a history line holds, minus the
 * pallets, plus a barcode, the stock on the source and target locations, a move quantity and a
 * grouping flag.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Movements
{
	[HighlightedClass]
	public class MovementsReplenishmentDataSourceItemRow
	{
		[HighlightedMember] public string BatchNumber { get; set; }
		[HighlightedMember] public DateTime? Date { get; set; }
		[HighlightedMember] public string SourceNumber { get; set; }
		[HighlightedMember] public string ItemName { get; set; }
		[HighlightedMember] public string ItemDescription { get; set; }
		[HighlightedMember] public string Barcode { get; set; }
		[HighlightedMember] public decimal Qty { get; set; }
		[HighlightedMember] public string UnitOfMeasure { get; set; }
		[HighlightedMember] public string LocationFrom { get; set; }
		/// <summary>
		/// Each location quantity comes twice, as a decimal and as a string, and the caller fills
		/// both with nothing here keeping them in step.
		/// </summary>
		[HighlightedMember] public decimal QtyOnFromLocation { get; set; }
		[HighlightedMember] public string QtyOnFromLocationString { get; set; }
		[HighlightedMember] public string LocationTo { get; set; }
		[HighlightedMember] public decimal QtyOnToLocation { get; set; }
		[HighlightedMember] public string QtyOnToLocationString { get; set; }
		[HighlightedMember] public string WarehouseFromName { get; set; }
		[HighlightedMember] public string WarehouseToName { get; set; }
		[HighlightedMember] public string UserName { get; set; }
		/// <summary>
		/// MoveQty is the only nullable quantity, so a line can have no move amount as distinct
		/// from zero.
		/// </summary>
		[HighlightedMember] public decimal? MoveQty { get; set; }
		[HighlightedMember] public string MoveQtyString { get; set; }
		[HighlightedMember] public bool IsGrouped { get; set; }
	}
}
