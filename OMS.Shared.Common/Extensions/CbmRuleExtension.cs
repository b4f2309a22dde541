using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;

namespace OMS.Shared.Common.Extensions
{
    public static class CbmRuleExtension
    {
        /// <summary>
        /// Check is case uom rule in false
        /// when value of inner Carton Case UOM object is null
        /// </summary>
        public static bool IsCaseUomRule(this ICartonCbmRule rule)
        {
            // Both the case unit and the quantity per case must be set; one alone does not make a
            // case rule.
            return rule.CaseUnitOfMeasureId.HasValue && rule.QtyInCaseUom.HasValue;
        }

        /// <summary>
        /// Orders carton CBM rules by Id ascending.
        /// Entities without an Id (newly added unsaved list entries) are placed after persisted rules,
        /// preserving their relative insertion order, so list edits do not reshuffle existing rules.
        /// </summary>
        public static IList<T> OrderByPersistedOrder<T>(this IEnumerable<T> rules) where T : ICartonCbmRule
        {
            if (rules == null)
            {
                return new List<T>();
            }

            // Example: Ids [5, none(a), 2, none(b)] sort as [2, 5, a, b]. Null entries also sort
            // with the unsaved ones, keeping their original position.
            return rules
                .Select((rule, addedIndex) => new { rule, addedIndex })
                .OrderBy(x => x.rule?.Id.HasValue == true ? 0 : 1)
                .ThenBy(x => x.rule?.Id ?? 0)
                .ThenBy(x => x.addedIndex)
                .Select(x => x.rule)
                .ToList();
        }

        /// <summary>
        /// Best-effort. Considers only persisted rules (Id has a value) so newly added
        /// unsaved entries are ignored. Callers should treat a <c>null</c> result as "not determined"
        /// rather than "no rule applies" to avoid flipping header toggles during in-progress edits.
        /// </summary>
        public static T? FirstPersistedRuleOfType<T>(this IEnumerable<T> rules, CartonCBMRuleType ruleType) where T : ICartonCbmRule
        {
            if (rules == null)
            {
                return default;
            }

            // Null entries are skipped by the null-conditional check. If no persisted rule
            // matches, the result is default.
            return rules
                .Where(x => x?.RuleType == ruleType && x.Id.HasValue)
                .OrderByPersistedOrder()
                .FirstOrDefault();
        }
    }
}
