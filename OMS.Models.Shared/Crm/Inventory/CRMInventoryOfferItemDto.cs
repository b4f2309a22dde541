/*
 * Per-item choices in an offer: suggested price and quantity, and whether the PDF shows the
 * quantity, total and lot number.
 */
namespace OMS.Models.Shared.Crm.Inventory
{
	public class CRMInventoryOfferItemDto
	{
		public long ItemId { get; set; }
		public bool ShowQtyAndTotalAtPdf { get; set; }
		public bool ShowLotNumberAtPdf { get; set; }
		public decimal? SuggestedPrice { get; set; }
		public decimal? SuggestedQty { get; set; }
	}
}
