/*
 * Holds one scan against a work order's bill of materials: the work order and item, scanned
 * quantity, lot number, search term, two log strings, an image id and the manufacturer part
 * number.
 */
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Domain.Models.WorkOrder.Scanning
{
	public class ScanBomModel
	{
		public WorkOrderListItemDto WorkOrder { get; set; }
		public SellingItemModel Item { get; set; }
		public decimal? ScannedQty { get; set; }
		public string LotNumber { get; set; }
		public string SearchTerm { get; set; }
		public string ExceptionLog { get; set; }
		public string SecondaryLog { get; set; }
		public long? ImageId { get; set; }
		public string ManufacturerPartNumber { get; set; }
	}
}
