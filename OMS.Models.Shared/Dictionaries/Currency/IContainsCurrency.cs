/*
 * IOrderWithCurrency holds a currency and a nullable exchange rate, and IContainsCurrency adds the
 * currency id.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.Currency
{
    public interface IContainsCurrency : IOrderWithCurrency
    {
        long? CurrencyId { get; set; }
    }

    public interface IOrderWithCurrency
    {
        CurrencyDto Currency { get; set; }

        decimal? ExchangeRate { get; set; }
    }
}
