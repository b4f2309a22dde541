using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// A price chosen for a point-of-sale line: its price level, price and discount, the rate the
/// user started from, and the message to show when the price is not covered by the price levels.
/// </summary>
public class PriceLevelEditViewModel
{
    public PriceLevelType PriceLevelType { get; set; }

    public decimal Price { get; set; }

    public decimal? Discount { get; set; }

    public decimal? OriginalRate { get; set; }

    public bool MessageExists { get; set; }

    public string Message { get; set; }
}
