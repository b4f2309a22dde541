/*
 * Save payload that holds penalty rules and two lists of commission rule ids, one of them named
 * for deletion.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class CommissionPenaltyRulesSaveDto
	{
		public IList<CommissionPenaltyRuleDto> Rules { get; set; }
		public IList<long> CommissionRules { get; set; }
		public IList<long> DeletedCommissionRules { get; set; }
	}
}
