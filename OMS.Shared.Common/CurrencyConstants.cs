/*
 * Default currency symbol and ISO 4217 code, both for US dollars.
 */
namespace OMS.Shared.Common
{
    public static class CurrencyConstants
    {
        public const string DefaultCurrencySymbol = "$";
        public const string DefaultCurrencyISO = "USD";
    }
}
