using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	/// <summary>
	/// Used for creating mapping table in Database.
	/// </summary>
	public class CommissionSettingsRulesMappingDto : BaseDto
	{
		/// <summary>
		/// Flags for which scopes a rule sets, plus an optional Priority.
		/// </summary>
		public bool HasUserGroup { get; set; }

		public bool HasCategory { get; set; }

		public bool HasUser { get; set; }

		public bool HasItem { get; set; }

		public int? Priority { get; set; }
	}
}
