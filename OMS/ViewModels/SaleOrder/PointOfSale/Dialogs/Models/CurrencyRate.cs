using OMS.Models.Shared.Dictionaries.Currency;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    /// <summary>
    /// The exchange rate of an order's currency: amounts are kept in USD and shown in the order's
    /// currency (USD amount times Rate).
    /// </summary>
    public class CurrencyRate
    {
        public CurrencyRate(CurrencyDto currency, decimal rate)
        {
            Currency = currency;
            Rate = rate;
        }

        public CurrencyDto Currency { get; }

        public decimal Rate { get; }

        public decimal? ConvertFromUsd(decimal? amount) => amount * Rate;

        public decimal? ConvertToUsd(decimal? amount) => Rate == 0 ? amount : amount / Rate;
    }
}
