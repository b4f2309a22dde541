/*
 * Pairs a coin type with a count of coins.
 */
using OMS.Models.Shared.Enums;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

public class PointOfSaleChangeCoinCountModel
{
    public CoinType CoinType { get; set; }

    public int Count { get; set; }
}
