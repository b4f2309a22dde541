/*
 * Input for choosing a carton CBM rule for one item: the item id, rule type, an extended flag, the
 * current rule, and an optional quantity with its unit of measure.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.CartonCBM
{
    public class CartonCBMRuleSelectorModel
    {
        public long ItemId { get; set; }
        public CartonCBMRuleType RuleType { get; set; }
        public bool Extended { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        public decimal? CurrentQty { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
    }
}
