using OMS.Shared.Common.Managers.CartonsCase.Models;

namespace OMS.Shared.Common.Managers.CartonsCase.Interfaces;

/// <summary>
/// Shared contract for carton, case and pallet quantity calculations over one
/// CartonCaseManagerModel.
/// </summary>
public interface ICartonCaseManager
{
    /// <summary>
    /// When doNotCalculateOrderQty is true, the ordered quantity is left as supplied rather than
    /// recomputed.
    /// </summary>
    CartonCaseManagerResult CalculateByCasePack(CartonCaseManagerModel model, bool doNotCalculateOrderQty);
    CartonCaseManagerResult CalculateByCasePallet(CartonCaseManagerModel model);
    CartonCaseManagerResult CalculateByNumberOfPallets(CartonCaseManagerModel model, bool doNotCalculateOrderQty);
    CartonCaseManagerResult CalculateByQtyCasePack(CartonCaseManagerModel model, bool doNotCalculateOrderQty);
    CartonCaseManagerResult CalculateCasesByQty(CartonCaseManagerModel model, bool doNotCalculateOrderQty);
    CartonCaseManagerResult CalculateByCartonCbmRule(CartonCaseManagerModel model, bool doNotCalculateOrderQty);
    CartonCaseManagerResult CalculateCaseUomByQty(CartonCaseManagerModel model);
    CartonCaseManagerResult CalculateByCaseUom(CartonCaseManagerModel model);
    CartonCaseManagerResult CalculateCaseUomByCartonCbmRule(CartonCaseManagerModel model);

    /// <summary>
    /// Nullable results let callers tell "not computable" apart from a real zero.
    /// </summary>
    decimal? CalculateCbm(CartonCaseManagerModel model);
    decimal? CalculateWeight(CartonCaseManagerModel model);
    decimal? CalculateRateByPieces(CartonCaseManagerModel model);
    decimal? CalculateQtyByPieces(CartonCaseManagerModel model);
    decimal? CalculatePiecesByQty(CartonCaseManagerModel model);

    decimal? CalculateRatePerPiece(CartonCaseManagerModel model);

    CartonCaseManagerResult Roundup(CartonCaseManagerModel model);

    /// <summary>
    /// Called by line editors after cases per pallet or the pallet count change, so later
    /// calculations do not reuse figures from before the change. CartonCaseManager computes every
    /// result from the model it is given and keeps no cached figures, so it has nothing to clear.
    /// </summary>
    void ClearCacheKey()
    {
    }
}
