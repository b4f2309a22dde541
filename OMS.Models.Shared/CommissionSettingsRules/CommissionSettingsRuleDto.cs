using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CommissionRules;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	/// <summary>
	/// Commission rule scoped by user group, category, user and item. Null scopes match more
	/// broadly.
	/// </summary>
	public class CommissionSettingsRuleDto : BaseDto
	{
		public NameDto UserGroup { get; set; }

		public NameDto Category { get; set; }

		public NameDto User { get; set; }

		public NameDto Item { get; set; }

		public CommissionType CommissionType { get; set; }

		public decimal? Value { get; set; }

		public CommissionBase CommissionBase { get; set; }

		public decimal? StartProfitPercent { get; set; }
		
		public decimal? UpToProfitPercent { get; set; }

		/// <summary>
		/// Flag that will send notification to System and sales rep admin if alt sales rep dont equal to main sales rep.
		/// </summary>
		public bool ExcludeMainSalesRepWithAltSalesRep { get; set; }

		/// <summary>
		/// True if either bound is set, so a one-sided range counts. For example, Start = 10 with
		/// Up-to = null is still a range.
		/// </summary>
		public bool HasProfitRange => this.StartProfitPercent != null || this.UpToProfitPercent != null;

		public IList<CommissionPenaltyRuleDto> PenaltyRules { get; set; }
	}
}
