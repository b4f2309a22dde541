/*
 * Carries a line's quantities, case and pallet figures, units of measure, carton CBM rules, weight
 * and rates as settable properties with no logic of its own. Every number is a nullable decimal,
 * so a value left unset stays distinct from zero.
 */
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;

namespace OMS.Shared.Common.Managers.CartonsCase.Models;

/// <summary>
/// The line values one CartonCaseManager calculation reads (and partly writes back).
/// </summary>
public class CartonCaseManagerModel
{
    public decimal? Qty { get; set; }

    public decimal? QtyCasePack { get; set; }

    public decimal? CasePack { get; set; }

    public decimal? CasePerPallet { get; set; }

    public decimal? NumberOfPallets { get; set; }

    public IUnitOfMeasure UnitOfMeasure { get; set; }

    public List<IUnitOfMeasure> CaseUnitOfMeasures { get; set; }

    public ICartonCbmRule CartonCbmRule { get; set; }

    /// <summary>
    /// The whole rule list, kept beside the single rule in CartonCbmRule; like every other member
    /// it may be null.
    /// </summary>
    public List<ICartonCbmRule> AllCartonCbmRules { get; set; }

    public bool DisableRoundUpRule { get; set; }

    public decimal? ItemTotalCartonCBM { get; set; }

    public decimal? ItemWeight { get; set; }

    public decimal? Rate { get; set; }

    public decimal? RatePerPiece { get; set; }

    public decimal? PiecesPerUnit { get; set; }

    public decimal? PiecesQty { get; set; }
}
