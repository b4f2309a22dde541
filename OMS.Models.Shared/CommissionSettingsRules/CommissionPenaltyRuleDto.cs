/*
 * Penalty band given by an overdue-day range and a value, tied to a commission rule.
 * AdditionalRulesJson is left out of JSON, while AdditionalRules is serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class CommissionPenaltyRuleDto : BaseDto
	{
		public int? OverdueDaysFrom { get; set; }
		public int? OverdueDaysTo { get; set; }
		public decimal? Value { get; set; }
		public long? CommissionSettingsRuleId { get; set; }
		[JsonIgnore]
		public string AdditionalRulesJson { get; set; }
		public CommissionPenaltyAdditionalRulesDto AdditionalRules { get; set; }
	}
}
