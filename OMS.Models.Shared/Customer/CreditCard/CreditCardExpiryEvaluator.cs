using System;
using System.Globalization;

namespace OMS.Models.Shared.Customer.CreditCard
{
    /// <summary>
    /// Decides whether a stored credit card is expired given its exp-date digits and a reference
    /// "now". Accepts a 2-digit year ("27") and a 4-digit year from 2000 on ("2027"). Returns false
    /// when the date fields can't be parsed — callers treat an unparsable date as "not known to be
    /// expired".
    /// </summary>
    public static class CreditCardExpiryEvaluator
    {
        /// <summary>
        /// Two-digit years always fall in 2000–2099.
        /// </summary>
        private const int TwoDigitYearCentury = 2000;
        private const int TwoDigitYearLength = 2;
        private const int FourDigitYearLength = 4;
        private const int FirstMonth = 1;
        private const int LastMonth = 12;

        /// <summary>
        /// True only when both fields parse; isExpired is then set. A card stays valid through its
        /// whole expiry month: 05/2025 counts as expired from June 2025.
        /// </summary>
        public static bool TryIsExpired(string creditCardMonth, string creditCardYear, DateTime now, out bool isExpired)
        {
            isExpired = false;
            if (!TryParseMonth(creditCardMonth, out var month) || !TryParseYear(creditCardYear, out var year))
            {
                return false;
            }

            isExpired = year < now.Year || (year == now.Year && month < now.Month);
            return true;
        }

        private static bool TryParseMonth(string creditCardMonth, out int month)
        {
            return TryParseDigits(creditCardMonth, out month) && month >= FirstMonth && month <= LastMonth;
        }

        private static bool TryParseYear(string creditCardYear, out int year)
        {
            year = 0;
            if (!TryParseDigits(creditCardYear, out var parsed))
            {
                return false;
            }

            // The length check uses the trimmed text, so " 27" counts as two digits. A one- or
            // three-digit year fails.
            var yearText = creditCardYear.Trim();
            if (yearText.Length == TwoDigitYearLength)
            {
                year = TwoDigitYearCentury + parsed;
                return true;
            }

            // Four-digit years before 2000 are rejected.
            if (yearText.Length != FourDigitYearLength || parsed < TwoDigitYearCentury)
            {
                return false;
            }

            year = parsed;
            return true;
        }

        private static bool TryParseDigits(string value, out int parsed)
        {
            parsed = 0;
            // NumberStyles.None rejects signs, inner spaces and separators; only the outer
            // whitespace removed by Trim is allowed.
            return !string.IsNullOrWhiteSpace(value)
                   && int.TryParse(value.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out parsed);
        }
    }
}
