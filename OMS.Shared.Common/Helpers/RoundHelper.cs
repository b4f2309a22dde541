/*
 * Rounding extensions and format-string helpers for quantities, rates, totals and weights. Each
 * Round method defaults to MidpointRounding.AwayFromZero and differs only in decimal places. The
 * formatting methods wrap the format strings held in RoundConstants.
 */
namespace OMS.Shared.Common.Helpers;

using Enums;

public static class RoundHelper
{
    public static decimal RoundQty(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        return Math.Round(value, 5, rounding);
    }

    public static decimal RoundRate(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        return Math.Round(value, 5, rounding);
    }

    public static decimal RoundTotal(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        // Two places; with the default midpoint rule 2.345 becomes 2.35, where
        // MidpointRounding.ToEven would give 2.34.
        return Math.Round(value, 2, rounding);
    }

    public static decimal RoundСbm(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        return Math.Round(value, 5, rounding);
    }

    public static decimal RoundQtyPerCase(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        return Math.Round(value, 5, rounding);
    }

    public static decimal RoundWeight(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        // One place, e.g. 12.25 becomes 12.3.
        return Math.Round(value, 1, rounding);
    }

    public static decimal RoundLongQty(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        return Math.Round(value, 5, rounding);
    }

    public static decimal RoundToWholeNumber(this decimal value, MidpointRounding rounding = MidpointRounding.AwayFromZero)
    {
        return Math.Round(value, 0, rounding);
    }

    /// <summary>
    /// Rounds up at the third decimal: 1.2341 gives 1.235, while -1.2349 gives -1.234 because the
    /// ceiling moves toward zero for negatives.
    /// </summary>
    public static decimal Ceiling(decimal value)
    {
        return Math.Ceiling(value * 1000) / 1000M;
    }

    public static string FormatTotalString(Object data)
    {
        // Doubled braces are literal, so the result is the composite format "{0:...}" with
        // TotalStringFormat inside, applied to data.
        return string.Format($"{{0:{RoundConstants.TotalStringFormat}}}", data);
    }

    public static string FormatTotalStringWithCurrencySymbol(Object data)
    {
        return string.Format($"${{0:{RoundConstants.TotalStringFormat}}}", data);
    }

    public static string FormatQtyString(Object data)
    {
        return string.Format($"{{0:{RoundConstants.QtyStringFormat}}}", data);
    }

    /// <summary>
    /// QtyShortStringFormat is itself the composite format, so data appears only where it has a
    /// placeholder for index 0.
    /// </summary>
    public static string FormatQtyShortString(this Object data)
    {
        return string.Format(RoundConstants.QtyShortStringFormat, data);
    }

    public static string CreateStringFormat(int index)
    {
        // Index 2 gives "{2:...}" with TotalStringFormat inside, for use within a larger composite
        // format.
        return $"{{{index}:{RoundConstants.TotalStringFormat}}}";
    }

    public static string CreateTotalWithCurrencySymbolStringFormat(string symbol)
    {
        return symbol + RoundConstants.TotalWithoutCurrencySymbolStringFormat;
    }
    public static string CreateRateWithCurrencySymbolStringFormat(string symbol)
    {
        return symbol + RoundConstants.RateWithoutCurrencySymbolStringFormat;
    }

    public static string FormatRateString(this Object data)
    {
        return string.Format(RoundConstants.RateStringFormat, data);
    }

    public static string FormatRateLongString(Object data)
    {
        return string.Format(RoundConstants.RateStringLongFormat, data);
    }
}
