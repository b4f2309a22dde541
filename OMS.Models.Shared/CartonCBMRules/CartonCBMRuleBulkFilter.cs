/*
 * Bulk filter of carton rule ids, passed to the IdsModel base and narrowed to one
 * CartonCBMRuleType given at construction.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CartonCBMRules;

namespace OMS.Models.Shared.CartonCBMRules;

public class CartonCbmRuleBulkFilter : IdsModel
{
    public CartonCbmRuleBulkFilter(IList<long> ids, CartonCBMRuleType ruleType) : base(ids)
    {
        RuleType = ruleType;
    }

    public CartonCBMRuleType RuleType { get; set; }
}
