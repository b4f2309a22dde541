/*
 * Carries one carton rule for an item: units per case, carton size and weight, pallet and
 * square-foot figures, flags, barcode, rule type and case unit of measure, and it implements
 * ICartonCbmRule. Each instance gets a fresh InternalGuid. Equals compares only the case quantity
 * fields, and ToString prints UnitsPerCase in the long quantity format.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.CartonCBMRules;

public class CartonCBMRuleDto : BaseDto, ICartonCbmRule
{
    public CartonCBMRuleDto()
    {
        // Gives every new instance its own InternalGuid, even when Id is unset; the setter can
        // still overwrite it.
        InternalGuid = Guid.NewGuid();
    }

    public long ItemId { get; set; }

    public Guid ArchiveItemId { get; set; }

    public decimal? UnitsPerCase { get; set; }

    public decimal? CartonLength { get; set; }

    public decimal? CartonWidth { get; set; }

    public decimal? CartonHeight { get; set; }

    public decimal? CartonWeight { get; set; }

    public decimal? CartonPerPallet { get; set; }

    public decimal? CartonCBM { get; set; }

    public decimal? WeightPerPallet { get; set; }

    public decimal? SqFtPerCase { get; set; }

    public decimal? SqFtPerPallet { get; set; }

    public bool IsDefault { get; set; }

    public bool RoundUp { get; set; }

    public bool IsCaseItem { get; set; }

    public bool IsLooseItem { get; set; }

    public decimal? PiecesPerUnit { get; set; }

    public string Barcode { get; set; }

    public CartonCBMRuleType RuleType { get; set; }

    public Guid InternalGuid { get; set; }

    public long? CaseUnitOfMeasureId { get; set; }

    public UnitOfMeasureDto CaseUnitOfMeasure { get; set; }

    /// <summary>
    /// Skipped by Newtonsoft.Json; it is null when CaseUnitOfMeasure is null.
    /// </summary>
    [JsonIgnore] public string CaseUnitOfMeasureAbbreviation => CaseUnitOfMeasure?.Abbreviation;

    public decimal? QtyInCaseUom { get; set; }

    /// <summary>
    /// Two rules are equal when UnitsPerCase, CaseUnitOfMeasureId and QtyInCaseUom all match. For
    /// example, 12, 3 and 1 equals 12, 3 and 1 whatever the dimensions, barcode or Id, and a null
    /// input gives false. This is an overload and leaves object.Equals unchanged.
    /// </summary>
    public bool Equals(CartonCBMRuleDto? input)
    {
        if (input is null)
        {
            return false;
        }

        return UnitsPerCase == input.UnitsPerCase &&
               CaseUnitOfMeasureId == input.CaseUnitOfMeasureId &&
               QtyInCaseUom == input.QtyInCaseUom;
    }

    public override string ToString()
    {
        return string.Format(RoundConstants.LongQtyStringFormat, UnitsPerCase);
    }
}
