using System;

namespace OMS.ViewModels.CustomerCredit.Edit;

/// <summary>
/// Converts between the price of a credit line and its amount: the amount is the price times the
/// quantity, rounded to cents, and the price of an amount is the amount over the quantity.
/// </summary>
public class OrderItemAmountPriceChangedStrategy
{
    public decimal GetAmountByPrice(CustomerCreditItemViewModel item, decimal? price)
    {
        return Math.Round(price.GetValueOrDefault() * item.Qty.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// A line without quantity has no price for any amount, so it gives 0.
    /// </summary>
    public decimal GetPriceByAmount(CustomerCreditItemViewModel item, decimal amount)
    {
        var qty = item.Qty.GetValueOrDefault();
        return qty == 0 ? 0 : amount / qty;
    }
}
