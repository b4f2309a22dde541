using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	/// <summary>
	/// One computed commission line. Rule is never null after construction.
	/// </summary>
	public class CommissionDto
	{
		public long? CommissionBillRelationId { get; set; }

		public long? BillId { get; set; }

		public string BillNumber { get; set; }

		/// <summary>
		/// Id of parent BusinessObjectType.Order with type = <see cref="Type"/>.
		/// </summary>
		public long? OrderId { get; set; }

		public long? OrderItemId { get; set; }

		public long? ItemId { get; set; }

		public BusinessObjectType Type { get; set; }

		public decimal Amount { get; set; }

		public decimal? Commission { get; set; }

		public decimal? CommissionPercent { get; set; }

		/// <summary>
		/// Was used for calculation.
		/// </summary>
		public CommissionSettingsRuleDto Rule { get; set; }

		/// <summary>
		/// JSON PS: AllocationItemRelation.UniqueId
		/// </summary>
		public string UniqueId { get; set; }

		public long SalesRepId { get; set; }


		/// <summary>
		/// Pre-creates Rule so callers can set its fields without a null check.
		/// </summary>
		public CommissionDto()
		{
			this.Rule = new CommissionSettingsRuleDto();
		}
	}
}
