/*
 * One line of a movements history report: the item moved, its quantity, unit and user, and paired
 * From/To members for location, pallet and warehouse.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Movements
{
	[HighlightedClass]
	public class MovementsHistoryDataSourceItemRow
	{
		[HighlightedMember] public string BatchNumber { get; set; }
		/// <summary>
		/// Date is nullable, while Qty is a non-nullable decimal that reads 0 when unset.
		/// </summary>
		[HighlightedMember] public DateTime? Date { get; set; }
		[HighlightedMember] public string SourceNumber { get; set; }
		[HighlightedMember] public string ItemName { get; set; }
		[HighlightedMember] public string ItemDescription { get; set; }
		[HighlightedMember] public decimal Qty { get; set; }
		[HighlightedMember] public string UnitOfMeasure { get; set; }
		[HighlightedMember] public string LocationFrom { get; set; }
		[HighlightedMember] public string LocationTo { get; set; }
		[HighlightedMember] public string PalletFrom { get; set; }
		[HighlightedMember] public string PalletTo { get; set; }
		[HighlightedMember] public string WarehouseFromName { get; set; }
		[HighlightedMember] public string WarehouseToName { get; set; }
		[HighlightedMember] public string UserName { get; set; }
	}
}
