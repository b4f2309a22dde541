namespace OMS.Models.Shared.CommissionSettingsRules
{
	/// <summary>
	/// Pill-count badges for the /reports/commissions page header.
	/// </summary>
	public class CommissionReportCountersDto
	{
		/// <summary>
		/// Header badge counts. AllCount need not equal the sum of the others.
		/// </summary>
		public int AllCount { get; set; }
		public int InReviewCount { get; set; }
		public int AttentionNeededCount { get; set; }
		public int ApprovedCount { get; set; }
	}
}
