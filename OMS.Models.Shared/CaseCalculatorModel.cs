/*
 * Inputs for a case calculation on one item: quantity, case pack, cases per pallet, pallet count
 * and unit of measure. It also holds a primary and an optional secondary carton CBM rule type, the
 * rule itself, and the quantity and case pack from before a change.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared
{
    public class CaseCalculatorModel
    {
        public long ItemId { get; set; }
        public decimal? Qty { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public CartonCBMRuleType RuleType { get; set; }
        /// <summary>
        /// Nullable, unlike RuleType, so a calculation may have no secondary rule.
        /// </summary>
        public CartonCBMRuleType? SecondaryRuleType { get; set; }

        public CartonCBMRuleDto CartonCBMRule { get; set; }

        public decimal? OriginalQty { get; set; }
        public decimal? OriginalCasePack { get; set; }
    }
}
