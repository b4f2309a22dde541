/*
 * Totals an invoice's sale price, actual cost and estimated cost over all lines that are not group
 * headers, then derives net value and net percent for both the actual and the estimated cost. Each
 * sum is rounded before the differences are taken, so net values are exact on the rounded totals.
 */
using System;
using System.Linq;
using OMS.Shared.Common.Helpers;
using IInvoiceProfitAndLossManagerInterface = OMS.Shared.Common.Managers.Invoice.Interfaces.IInvoiceProfitAndLossManager;
using IInvoiceModelInvoiceItemControl = OMS.Shared.Common.Managers.Invoice.Interfaces.IInvoiceProfitAndLossItem;
using OMS.Shared.Common.Managers.Invoice.Models;

namespace OMS.Shared.Common.Managers.Invoice;

public class InvoiceProfitAndLossManager : IInvoiceProfitAndLossManagerInterface
{
    public InvoiceProfitAndLossSummary CalculateTotal(System.Collections.Generic.IList<IInvoiceModelInvoiceItemControl> items, bool useMarkup, bool calculateCommission = false)
    {
        var summary = new InvoiceProfitAndLossSummary();

        // Group headers are skipped so that their amounts aren't counted alongside their lines.
        var processedItems = items
            .Where(x => !x.IsGroupHeader)
            .ToList();

        summary.TotalSalePrice = RoundHelper.RoundTotal(processedItems.Sum(x =>
            x.TotalAmount.GetValueOrDefault()), MidpointRounding.AwayFromZero);

        // calculateCommission chooses the cost that includes commission; both properties already
        // include quantity, unlike the estimated cost below.
        summary.ActualTotalCost = RoundHelper.RoundTotal(processedItems.Sum(x =>
            calculateCommission
                ? x.TotalCostMultipliedByQty
                : x.TotalCostWithoutCommissionMultipliedByQty), MidpointRounding.AwayFromZero);

        // Example: a sale total of 100.00 and a cost of 62.50 give 37.50.
        summary.ActualTotalNetValue = summary.TotalSalePrice - summary.ActualTotalCost;

        summary.ActualTotalNetPercent = RoundHelper.RoundTotal(CustomerPriceHelper.CalculatePercentByRate(
            summary.TotalSalePrice, summary.ActualTotalCost, useMarkup), MidpointRounding.AwayFromZero);

        // A null Qty counts as 0, so that line adds no estimated cost.
        summary.EstimatedTotalCost = RoundHelper.RoundTotal(processedItems.Sum(x =>
            x.EstimatedTotalCost * x.Qty.GetValueOrDefault()), MidpointRounding.AwayFromZero);

        summary.EstimatedTotalNetValue = summary.TotalSalePrice - summary.EstimatedTotalCost;

        summary.EstimatedTotalNetPercent = RoundHelper.RoundTotal(CustomerPriceHelper.CalculatePercentByRate(
            summary.TotalSalePrice, summary.EstimatedTotalCost, useMarkup), MidpointRounding.AwayFromZero);

        return summary;
    }
}
