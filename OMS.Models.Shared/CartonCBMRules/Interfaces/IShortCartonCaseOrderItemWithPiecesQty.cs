/*
 * Adds pieces per unit to the short carton case order item.
 */
namespace OMS.Models.Shared.CartonCBMRules.Interfaces;

public interface IShortCartonCaseOrderItemWithPiecesQty : IShortCartonCaseOrderItem
{
    decimal? PiecesPerUnit { get; set; }
}
