/*
 * One brand purchase schedule row, with its image, vendors, linked purchase order and the order's
 * status and milestone dates.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.Crm.Brand.PurchaseSchedule
{
	public class PurchaseScheduleItemDto : NameDto
	{
		public long? ImageId { get; set; }

		/// <summary>
		/// Kept out of JSON output, so only the Vendors list is serialized.
		/// </summary>
		[JsonIgnore]
		public string StrVendorNames { get; set; }

		public IList<NameDto> Vendors { get; set; }

		public DateTime? PoSentDate { get; set; }
		public long? PurchaseOrderId { get; set; }
		public string PurchaseOrderNumber { get; set; }
		public PurchaseOrderStatus PurchaseOrderStatus { get; set; }
		public DateTime? PoAcknowledgeDate { get; set; }
		public DateTime? PoArrivalDate { get; set; }
		public DateTime? ItemReceiptDate { get; set; }
		public DateTime? NextCutOfDate { get; set; }
	}
}
