/*
 * Carton packing rule contract: units per case, carton dimensions, weight and CBM, cartons per
 * pallet, a case unit of measure with its quantity, default and round-up flags, and a rule type.
 */
using OMS.Shared.Common.Enums.CartonCBMRules;

namespace OMS.Shared.Common.Managers.CartonsCase.Interfaces;

public interface ICartonCbmRule
{
    long? Id { get; set; }
    decimal? UnitsPerCase { get; set; }
    decimal? CartonLength { get; set; }
    decimal? CartonWidth { get; set; }
    decimal? CartonHeight { get; set; }
    decimal? CartonWeight { get; set; }
    decimal? CartonCBM { get; set; }
    decimal? CartonPerPallet { get; set; }
    decimal? QtyInCaseUom { get; set; }
    bool IsDefault { get; set; }
    bool RoundUp { get; set; }
    CartonCBMRuleType RuleType { get; set; }
    long? CaseUnitOfMeasureId { get; set; }
}
