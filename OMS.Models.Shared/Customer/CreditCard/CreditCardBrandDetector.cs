/*
 * Works out a card brand from a number's leading digits, checks a number's length and Luhn
 * checksum, and builds the masked "Brand **1234" display text. Detect, GetLast4 and
 * BuildDisplayName first pass input through NormalizeDigits, so spaces, dashes and other
 * non-digits are ignored there. IsValidNumber removes only spaces.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Helpers;
using System;
using System.Linq;

namespace OMS.Models.Shared.Customer.CreditCard
{
    public static class CreditCardBrandDetector
    {
        /// <summary>
        /// The prefix tests run in a fixed order and the first match wins, so reordering changes
        /// results: "4..." is Visa before any other test, and "6011..." is Discover. Null, empty or
        /// digit-free input returns None, as does a number no rule matches, such as "9999".
        /// </summary>
        public static CreditCardTypes Detect(string creditCardNumber)
        {
            var digits = NormalizeDigits(creditCardNumber);
            if (digits == null)
            {
                return CreditCardTypes.None;
            }

            if (digits.StartsWith("4"))
            {
                return CreditCardTypes.Visa;
            }

            // Matches first two digits of 51 to 55. A lone "5" fails, because no prefix in the
            // range is that short.
            if (StartInRange(digits, 51, 55))
            {
                return CreditCardTypes.MasterCard;
            }

            if (digits.StartsWith("34") || digits.StartsWith("37"))
            {
                return CreditCardTypes.AmericanExpress;
            }

            if (digits.StartsWith("6011") || StartInRange(digits, 644, 649) || digits.StartsWith("65"))
            {
                return CreditCardTypes.Discover;
            }

            if (digits.StartsWith("30") || digits.StartsWith("36") || digits.StartsWith("38") || StartInRange(digits, 300, 305))
            {
                return CreditCardTypes.Diners;
            }

            if (digits.StartsWith("31") || StartInRange(digits, 3528, 3589))
            {
                return CreditCardTypes.Jcb;
            }

            return CreditCardTypes.None;
        }

        /// <summary>
        /// Accepts 13 to 19 digits once spaces are removed, and a dash or letter makes it false.
        /// For example, "4111 1111 1111 1111" becomes 16 digits and passes the Luhn check.
        /// </summary>
        public static bool IsValidNumber(string creditCardNumber)
        {
            var number = creditCardNumber?.Replace(" ", string.Empty);
            if (string.IsNullOrEmpty(number) || number.Length < 13 || number.Length > 19 || number.Any(c => !char.IsDigit(c)))
            {
                return false;
            }

            return IsValidLuhn(number);
        }

        /// <summary>
        /// Returns null when fewer than four digits remain.
        /// </summary>
        public static string GetLast4(string creditCardNumber)
        {
            var digits = NormalizeDigits(creditCardNumber);
            return digits == null || digits.Length < 4 ? null : digits.Substring(digits.Length - 4);
        }

        /// <summary>
        /// Visa and "4111-1111-1111-1234" give the type's display name followed by " **1234". The
        /// result is null when GetLast4 returns null.
        /// </summary>
        public static string BuildDisplayName(CreditCardTypes type, string creditCardNumber)
        {
            var last4 = GetLast4(creditCardNumber);
            return last4 == null ? null : $"{AttributeHelper.GetDisplayName<CreditCardTypes>(type)} **{last4}";
        }

        /// <summary>
        /// Keeps only digit characters. It returns null, not an empty string, when nothing is left,
        /// and the callers test for that null.
        /// </summary>
        public static string NormalizeDigits(string creditCardNumber)
        {
            if (string.IsNullOrEmpty(creditCardNumber))
            {
                return null;
            }

            var digits = new string(creditCardNumber.Where(char.IsDigit).ToArray());
            return digits.Length == 0 ? null : digits;
        }

        /// <summary>
        /// Walks from the rightmost digit, doubling every second one and subtracting 9 from doubled
        /// values above 9, so 7 becomes 14 and then 5. For 4111111111111111 the undoubled digits
        /// sum to 8 and the doubled ones to 7×2 + 4×2 = 22, and 30 divides by 10, so the number is
        /// valid.
        /// </summary>
        private static bool IsValidLuhn(string digits)
        {
            var sum = 0;
            bool doubleDigit = false;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                var digit = digits[i] - '0';
                if (doubleDigit)
                {
                    digit *= 2;
                    if (digit > 9)
                    {
                        digit -= 9;
                    }
                }

                sum += digit;
                doubleDigit = !doubleDigit;
            }

            return sum % 10 == 0;
        }

        /// <summary>
        /// Tries each integer from start to end as a text prefix and returns at the first match, so
        /// 3528 to 3589 tries up to 62 prefixes.
        /// </summary>
        private static bool StartInRange(string creditCardNumber, long startNumber, long endNumber)
        {
            for (var i = startNumber; i <= endNumber; i++)
            {
                if (creditCardNumber.StartsWith($"{i}"))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
