/*
 * Pairs a carton CBM rule with an optional action type; the parameterless constructor leaves both
 * null, and the other sets both from its arguments.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums.CartonCBMRules;

namespace OMS.Domain.Models.CartonCBM
{
    public class CartonCBMRuleSelectorResultModel
    {
        public CartonCBMRuleSelectorResultModel() { }
        public CartonCBMRuleSelectorResultModel(CartonCBMRuleDto rule, CartonCBMRuleActionType? actionType)
        {
            Rule = rule;
            ActionType = actionType;
        }

        public CartonCBMRuleDto Rule { get; set; }
        public CartonCBMRuleActionType? ActionType { get; set; }
    }
}
