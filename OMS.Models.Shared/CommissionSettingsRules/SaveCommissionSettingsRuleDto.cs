/*
 * Saves commission rules in one request: the rules to store and the ids of rules to delete.
 */
namespace OMS.Models.Shared.CommissionSettingsRules;

using System.Collections.Generic;

public class SaveCommissionSettingsRuleDto
{
    public IList<CommissionSettingsRuleDto> Rules { get; set; }

    public IList<long> DeletedRuleIds { get; set; }
}
