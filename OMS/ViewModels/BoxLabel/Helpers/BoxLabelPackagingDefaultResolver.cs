/*
 * Works out packaging defaults for box labels from carton CBM rules: which rule counts as the
 * purchase carton, and how many units fill one box.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;

namespace OMS.ViewModels.BoxLabel.Helpers
{
    public class BoxLabelPackagingDefaultResolver
    {
        private readonly ICartonCaseManager _cartonCaseManager;

        public BoxLabelPackagingDefaultResolver(ICartonCaseManager cartonCaseManager)
        {
            _cartonCaseManager = cartonCaseManager;
        }

        /// <summary>
        /// Rules is not null-checked here, so a null collection depends on the extension's own
        /// handling.
        /// </summary>
        public CartonCBMRuleDto ResolveRule(IEnumerable<CartonCBMRuleDto> rules)
        {
            return rules.FirstPersistedRuleOfType(CartonCBMRuleType.PurchaseCarton);
        }

        public decimal? ResolveDefaultQtyPerBox(CartonCBMRuleDto rule, IUnitOfMeasure lineUnitOfMeasure = null)
        {
            // A rule without a positive carton-per-pallet value yields no default, even when units
            // per case is set.
            var cartonPerPallet = rule?.CartonPerPallet;
            if (!cartonPerPallet.HasValue || cartonPerPallet.Value <= 0)
                return null;

            // Case UOM rules derive units per box from the line's unit of measure. Other rules use
            // UnitsPerCase directly, and a non-positive result means no default.
            var unitsPerBox = rule.IsCaseUomRule() ? ResolveCaseUomUnitsPerCase(rule, lineUnitOfMeasure) : rule.UnitsPerCase;
            if (!unitsPerBox.HasValue || unitsPerBox.Value <= 0)
                return null;

            // Example: 12 units per box gives 12; a fractional quantity
            // is rounded with midpoints away from zero.
            return unitsPerBox.Value
                .RoundQty(MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Needs both a line unit of measure and a positive case quantity. A non-positive CasePack
        /// from the manager also returns null, which avoids dividing by zero.
        /// </summary>
        private decimal? ResolveCaseUomUnitsPerCase(CartonCBMRuleDto rule, IUnitOfMeasure lineUnitOfMeasure)
        {
            if (lineUnitOfMeasure == null || !rule.QtyInCaseUom.HasValue || rule.QtyInCaseUom.Value <= 0)
                return null;

            var result = _cartonCaseManager.CalculateCaseUomByQty(new CartonCaseManagerModel
            {
                Qty = rule.QtyInCaseUom.Value,
                UnitOfMeasure = lineUnitOfMeasure,
                CartonCbmRule = rule,
            });

            if (!result.CasePack.HasValue || result.CasePack.Value <= 0)
                return null;

            // For example, a case quantity of 48 with a case pack of 4 gives 12 units per box.
            return rule.QtyInCaseUom.Value / result.CasePack.Value;
        }
    }
}
