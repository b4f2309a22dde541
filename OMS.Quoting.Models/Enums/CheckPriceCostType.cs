/*
 * Kinds of price and cost check, numbered 0 to 14; no member has the value 4, so casting 4 yields
 * an unnamed value.
 */
namespace OMS.Quoting.Models.Enums
{
    public enum CheckPriceCostType
    {
        None = 0,
        CreatePo = 1,
        RateQuote = 2,
        AvailableQuote = 3,

        RegularComparisonOrder = 5,
        Create = 6,
        GetPrice = 7,
        GetPriceAndCost = 8,
        RequestQuote = 9,
        EnoughInventory = 10,
        Override = 11,
        Preorder = 12,
        RequestVendorQuotes = 13,
        VendorQuote = 14,
    }
}
