/*
 * A flattened row for a list of ship orders, holding numbers, dates, stock totals, status and hold
 * fields, customer and warehouse names, linked documents, tag colours and attention-needed
 * details. Two computed flags derive from these. Order-level attention is present when
 * AttentionNeededReasonId has a value, and "any attention" also counts the separately set
 * HasLineAttentionNeeded flag. The line-attention and open-task lists start empty, while the other
 * lists start null.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.ShipOrders
{
	public class ShipOrderListItemModel : IdModel, IBaseListItemModel
	{
		public string SaleOrderNumber { get; set; }
		public string ShipOrderNumber { get; set; }
		public DateTime? ShipmentDate { get; set; }
		public DateTime? ActualShipDate { get; set; }
		public decimal Available { get; set; }
		public decimal Unavailable { get; set; }
		public string ShipTo { get; set; }
		public long SaleOrderId { get; set; }
		public ShipOrderBucket Bucket { get; set; }
		public ShipOrderStatus Status { get; set; }
		/// <summary>
		/// This status is nullable here, unlike the PickedStatus on a ship order line.
		/// </summary>
		public PickedStatus? PickedStatus { get; set; }
		public OrderHoldOnReason HoldOnReason { get; set; }
		public HoldOnStatus HoldOnStatus { get; set; }
		public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
		public string CustomerName { get; set; }
		public string CustomerDisplayName { get; set; }
		public long CustomerId { get; set; }
		public string ManualHoldOnReasonText { get; set; }
		public bool HoldOrder { get; set; }
		public string WarehouseName { get; set; }
		public IList<NameModel> LinkedDocuments { get; set; }
		public IList<NameModel> LinkedInvoices { get; set; }
		public List<BrandDto> Brands { get; set; }
		public List<NameDescriptionDto> Categories { get; set; }
		public DateTime? LastEmailDate { get; set; }
		public DateTime? EmailScheduleDate { get; set; }
		public bool IsFailedEmail { get; set; }
		#region Tag

		public long? TagId { get; set; }
		public string? TagName { get; set; }
		public string? TagColor { get; set; }
		public string? TagHighlightColor { get; set; }

		#endregion

		#region Attention Needed Reason

		/// <summary>
		/// Gets or sets the attention needed status id, a Order Level Attention Needed.
		/// </summary>
		public long? AttentionNeededReasonId { get; set; }

		public string? AttentionNeededReasonDescription { get; set; }

		public DateTime? AttentionNeededCreatedDate { get; set; }

		public string? AttentionNeededUserName { get; set; }

		/// <summary>
		/// Informs whether the Order Attention Needed is enabled or not.
		/// </summary>
		public bool HasAttentionNeeded => AttentionNeededReasonId.HasValue;

		#region Skid/Line Level Attention Needed

		/// <summary>
		/// Informs whether the line/skid attention needed is enabled or not.
		/// </summary>
		public bool HasLineAttentionNeeded { get; set; }

		/// <summary>
		/// The list starts empty rather than null. HasLineAttentionNeeded is stored apart from it,
		/// so a filled list does not by itself raise that flag.
		/// </summary>
		public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();

		/// <summary>
		/// Informs whether the order attention needed or line/skid attention needed is enabled or not.
		/// </summary>
		public bool HasAnyAttentionNeeded => AttentionNeededReasonId.HasValue || HasLineAttentionNeeded;

		#endregion

		#endregion

		public long? CreatedFromShippingRouteId { get; set; }

		public string? CreatedFromShippingRouteNumber { get; set; }

		#region OpenUserTasksCount

		/// <summary>
		/// The count is stored apart from OpenUserTasks, and nothing here keeps it equal to the
		/// list's length.
		/// </summary>
		public int OpenUserTasksCount { get; set; }

		public IList<NameModel> OpenUserTasks { get; set; } = new List<NameModel>();

		#endregion

		/// <summary>
		/// Returns the sale order number, not ShipOrderNumber, so the row shows under its sale
		/// order.
		/// </summary>
		public override string ToString()
		{
			return SaleOrderNumber;
		}
	}
}
