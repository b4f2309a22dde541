/*
 * Removes excluded returns from a sale order's totals. The return's total and tax come off Total
 * and TaxAmount, its net amount before discount comes off SubTotal, and its discount share comes
 * off DiscountAmount. Each result is rounded to two places.
 */
namespace OMS.Shared.Common.Helpers;

public class SaleOrderNetTotals
{
    public decimal SubTotal { get; set; }

    public decimal TaxAmount { get; set; }

    public decimal? DiscountAmount { get; set; }

    public decimal Total { get; set; }
}

public static class SaleOrderNetTotalsHelper
{
    public static SaleOrderNetTotals Calculate(
        decimal subTotal,
        decimal taxAmount,
        decimal total,
        decimal? discountAmount,
        decimal? discountRate,
        decimal? excludedReturnTotal,
        decimal? excludedReturnTaxAmount)
    {
        var returnTotal = excludedReturnTotal ?? 0M;
        var returnTaxAmount = excludedReturnTaxAmount ?? 0M;
        var discountRatePercent = discountRate ?? 0M;
        var discountRateFraction = discountRatePercent / 100M;
        // A 10% rate and a 99 return with 9 tax give a net of 90, grossed up to 100 before
        // discount, with a discount share of 10. At 100% or more the net is used as is, so there
        // is no division by zero.
        var preDiscountExcludedReturnTotal = discountRateFraction < 1M
            ? (returnTotal - returnTaxAmount) / (1M - discountRateFraction)
            : returnTotal - returnTaxAmount;
        var excludedReturnDiscountAmount = preDiscountExcludedReturnTotal * discountRateFraction;

        return new SaleOrderNetTotals
        {
            SubTotal = RoundHelper.RoundTotal(subTotal - preDiscountExcludedReturnTotal),
            TaxAmount = RoundHelper.RoundTotal(taxAmount - returnTaxAmount),
            DiscountAmount = discountAmount.HasValue
                ? RoundHelper.RoundTotal(discountAmount.Value - excludedReturnDiscountAmount)
                : null,
            Total = RoundHelper.RoundTotal(total - returnTotal),
        };
    }
}
