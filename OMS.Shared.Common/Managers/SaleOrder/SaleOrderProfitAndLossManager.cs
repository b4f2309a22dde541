/*
 * Totals a sale order's sale price, actual cost and estimated cost, then derives net value and net
 * percent for both costs, rounding each sum away from zero at midpoints before subtracting.
 */
using System;
using System.Linq;
using OMS.Shared.Common.Helpers;
using ISaleOrderProfitAndLossManagerInterface = OMS.Shared.Common.Managers.SaleOrder.Interfaces.ISaleOrderProfitAndLossManager;
using ISaleOrderModelSaleOrderItemControl = OMS.Shared.Common.Managers.SaleOrder.Interfaces.ISaleOrderProfitAndLossItem;
using OMS.Shared.Common.Managers.SaleOrder.Models;

namespace OMS.Shared.Common.Managers.SaleOrder;

public class SaleOrderProfitAndLossManager : ISaleOrderProfitAndLossManagerInterface
{
    public SaleOrderProfitAndLossSummary CalculateTotal(System.Collections.Generic.IList<ISaleOrderModelSaleOrderItemControl> items, bool useMarkup)
    {
        var summary = new SaleOrderProfitAndLossSummary();

        // Assembly children, group headers and headers are left out of every total; a null list
        // throws ArgumentNullException from Where.
        var processedItems = items
            .Where(x => !x.IsAssemblyItemChild && !x.IsGroupHeader && !x.IsHeader)
            .ToList();

        summary.TotalSalePrice = RoundHelper.RoundTotal(processedItems.Sum(x =>
            x.TotalAmount.GetValueOrDefault()), MidpointRounding.AwayFromZero);

        // Each line's cost is multiplied by its quantity, and a null Qty counts as 0; for example,
        // a cost of 2.50 with Qty 4 adds 10.00.
        summary.ActualTotalCost = RoundHelper.RoundTotal(processedItems.Sum(x =>
            x.ActualTotalCost * x.Qty.GetValueOrDefault()), MidpointRounding.AwayFromZero);

        summary.ActualTotalNetValue = summary.TotalSalePrice - summary.ActualTotalCost;

        // useMarkup is passed on unchanged, and the percent is taken from the already rounded
        // totals.
        summary.ActualTotalNetPercent = RoundHelper.RoundTotal(CustomerPriceHelper.CalculatePercentByRate(
            summary.TotalSalePrice, summary.ActualTotalCost, useMarkup), MidpointRounding.AwayFromZero);

        summary.EstimatedTotalCost = RoundHelper.RoundTotal(processedItems.Sum(x =>
            x.EstimatedTotalCost * x.Qty.GetValueOrDefault()), MidpointRounding.AwayFromZero);

        // Net values use the rounded totals; for example, 100.00 minus 55.00 gives 45.00.
        summary.EstimatedTotalNetValue = summary.TotalSalePrice - summary.EstimatedTotalCost;

        summary.EstimatedTotalNetPercent = RoundHelper.RoundTotal(CustomerPriceHelper.CalculatePercentByRate(
            summary.TotalSalePrice, summary.EstimatedTotalCost, useMarkup), MidpointRounding.AwayFromZero);

        return summary;
    }
}
