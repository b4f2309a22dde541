/*
 * Case label row for a ship order. It extends the base fields with the item, its quantities and
 * case counts, the sale and ship order numbers, the pick order it came from, and item attributes
 * such as brand and category. FullCaseQty, CaseLabelSize and IsBlindPrint are not marked for the
 * designer, and two pick order members are kept out of JSON.
 */
using DevExpress.DataAccess.ObjectBinding;
using global::OMS.Models.Shared.Enums.LabelSize;
using global::OMS.Models.Shared.InventoryLocation;
using Newtonsoft.Json;
using OMS.Reports.DataSources.Label.ShipOrder.Case;

namespace OMS.Reports.DataSources.Label.ShipOrder
{
	[HighlightedClass]
	public class ShipOrderCaseDataSource: BaseShipOrderLabelDataSource
	{
		[HighlightedMember] public long? ItemId { get; set; }
		[HighlightedMember] public string ItemName { get; set; }
		[HighlightedMember] public string Description { get; set; }
		/// <summary>
		/// Qty, QtyInCase and TotalCases are non-nullable decimals that read 0 when unset, unlike
		/// the nullable CaseQty below.
		/// </summary>
		[HighlightedMember] public decimal Qty { get; set; }
		[HighlightedMember] public decimal QtyInCase { get; set; }
		[HighlightedMember] public string Uom { get; set; }
		[HighlightedMember] public decimal TotalCases { get; set; }
		/// <summary>
		/// Index and OrderIndex are ints that read 0 when unset, while their neighbouring totals
		/// are decimals.
		/// </summary>
		[HighlightedMember] public int Index { get; set; }
		[HighlightedMember] public int OrderIndex { get; set; }
		[HighlightedMember] public decimal TotalCasesPerOrder { get; set; }		
		[HighlightedMember] public string SaleOrderNumber { get; set; }
		[HighlightedMember] public string ShipOrderNumber { get; set; }
		[HighlightedMember] public string ItemLocation { get; set; }
		[HighlightedMember] public long? PickOrderId { get; set; }
		[HighlightedMember] public long? PickOrderItemId { get; set; }
		[HighlightedMember] public long? PickOrderItemIndex { get; set; }
		[HighlightedMember] public string Barcode { get; set; }
		[HighlightedMember] public string Tag { get; set; }
		[HighlightedMember] public string ManufacturerPartNumber { get; set; }
		[HighlightedMember] public string ParentItemName { get; set; }
		[HighlightedMember] public string Brand { get; set; }
		[HighlightedMember] public string Department { get; set; }
		[HighlightedMember] public string Category { get; set; }
		public bool FullCaseQty { get; set; }
		[HighlightedMember] public string QtyPerCaseName { get; set; }
		[HighlightedMember] public decimal? CaseQty { get; set; }
		[HighlightedMember] public ShipOrderCaseFormBuilderDataSourceRow FormBuilderFields { get; set; }
		
		/// <summary>
		/// JsonIgnore keeps this out of Newtonsoft.Json output, so a serialized row carries no pick
		/// location and a deserialized one holds null here.
		/// </summary>
		[JsonIgnore]
		public InventoryLocationDto PickOrderInventoryLocation { get; set; }
		
		/// <summary>
		/// This is also excluded from JSON, and as a non-nullable decimal it reads 0 on a
		/// deserialized row.
		/// </summary>
		[JsonIgnore]
		public decimal PickOrderAvailableQty { get; set; }

		public CaseLabelSize CaseLabelSize { get; set; }
		
		public bool IsBlindPrint { get; set; }
	}
}
