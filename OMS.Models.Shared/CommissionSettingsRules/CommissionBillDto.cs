/*
 * Commission line of a bill for one parent order. It gives the amount or percent, the type, the
 * base, the subtotal and the rep, plus the order items and items it covers in both list and string
 * form.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class CommissionBillDto : BaseDto
	{
		public long? BillId { get; set; }

		public string BillNumber { get; set; }

		/// <summary>
		/// Id of parent BusinessObjectType.Order with type = <see cref="ApplyToType"/>.
		/// </summary>
		public long ApplyToId { get; set; }
		public BusinessObjectType ApplyToType { get; set; }

		public decimal Commission { get; set; }

		public decimal? CommissionPercent { get; set; }

		/// <summary>
		/// The string forms sit beside OrderItemIds and ItemIds, and this class does not keep the
		/// two in sync.
		/// </summary>
		public string OrderItemIdsStr { get; set; }

		public string ItemIdsStr { get; set; }

		public IList<long> OrderItemIds { get; set; }

		/// <summary>
		/// Items ids that was applied for commission.
		/// </summary>
		public IList<long> ItemIds { get; set; }

		public CommissionType CommissionType { get; set; }
		public CommissionBase CommissionBase { get; set; }

		public string ItemCommissionsJSON { get; set; }

		public decimal SubTotal { get; set; }

		public long SalesRepId { get; set; }
	}
}
