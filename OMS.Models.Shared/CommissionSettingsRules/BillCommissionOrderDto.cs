/*
 * Per-sales-rep commission override for an entry keyed by its inherited id and type: an optional
 * amount or percent, plus a type, a base and a customer flag.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class BillCommissionOrderDto : IdEntityTypeDto
	{
		public long SalesRepId { get; set; }

		public decimal? OverrideCommission { get; set; }

		public decimal? OverrideCommissionPercent { get; set; }

		public CommissionType OverrideCommissionType { get; set; }

		public CommissionBase OverrideCommissionBase { get; set; }

		public bool OverrideByCustomer { get; set; }
	}
}
