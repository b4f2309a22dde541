/*
 * Small string utilities for formatting, cleaning input and comparing values: fixed-width
 * chunking, stripping characters outside fixed sets, joining lists into prose, cutting
 * purchase-order numbers, hashing text and rewriting line breaks. Each method works on its
 * arguments alone, apart from the shared compiled line-break pattern.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace OMS.Shared.Common.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Yields consecutive pieces of chunkLength characters, with the last one shorter:
        /// "abcdefg" with 3 gives "abc", "def", "g". Because it is an iterator, the argument checks
        /// throw only when enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<string> Split(string str, int chunkLength)
        {
            if (String.IsNullOrEmpty(str))
            {
                throw new ArgumentException();
            }

            if (chunkLength < 1)
            {
                throw new ArgumentException();
            }

            for (int i = 0; i < str.Length; i += chunkLength)
            {
                if (chunkLength + i > str.Length)
                {
                    chunkLength = str.Length - i;
                }

                yield return str.Substring(i, chunkLength);
            }
        }

        /// <summary>
        /// Leaves room for the CRLF on each line, so chunkLength 10 gives 8-character pieces joined
        /// by CRLF. ToArray enumerates at once, so a chunkLength below 3 throws here.
        /// </summary>
        public static string SplitToSrt(string str, int chunkLength)
        {
            var enumerator = Split(str, chunkLength - "\r\n".Length);
            return string.Join("\r\n",
                               enumerator.ToArray());
        }

        /// <summary>
        /// Takes the first character of each space-separated word, so "Acme Widget Co" gives "AWC".
        /// Tabs do not split words.
        /// </summary>
        public static string GetShortCompanyName(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            var words = str.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return string.Join(string.Empty, words.Select(x => x.FirstOrDefault()));
        }

        public static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Trims, then removes everything but ASCII letters and digits: " Ab-12 é " gives "Ab12".
        /// </summary>
        public static string AlphaNumericOnly(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return s;
            }

            var regex = new Regex(@"[^a-zA-Z0-9]");
            var result = regex.Replace(s.Trim(), "");

            return result;
        }

        public static string NumericOnly(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return s;
            }

            var regex = new Regex(@"[^0-9]");
            var result = regex.Replace(s.Trim(), "");

            return result;
        }

        /// <summary>
        /// Keeps digits and only the first period, dropping signs, commas and anything else:
        /// "-1,234.5.6" gives "1234.56". char.IsDigit also accepts non-ASCII decimal digits.
        /// </summary>
        public static string SanitizeDecimalString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var isFracture = false;
            var resultList = new System.Collections.Generic.List<char>(value.Length);

            foreach (var symbol in value)
            {
                if (char.IsDigit(symbol))
                {
                    resultList.Add(symbol);
                    continue;
                }

                if (symbol == '.' && !isFracture)
                {
                    isFracture = true;
                    resultList.Add(symbol);
                }
            }

            return new string(resultList.ToArray());
        }

        public static string JoinWithAnd(List<string> items)
        {
            return items.Count switch
            {
                0 => string.Empty,
                1 => items[0],
                2 => items[0] + " and " + items[1],
                _ => string.Join(", ", items.Take(items.Count - 1)) + ", and " + items[items.Count - 1]
            };
        }


        public static string TryCutCustomerPONumber(string customerPONumber, int length)
        {
            if (string.IsNullOrEmpty(customerPONumber))
            {
                return customerPONumber;
            }

            if (customerPONumber.Length > length)
            {
                return customerPONumber.Substring(0, length);
            }

            return customerPONumber;
        }

        /// <summary>
        /// Returns false only when the incoming number equals the saved one cut to length. For
        /// example, with saved "ABCDEFG" and length 5, incoming "ABCDE" gives false and "ABCDX"
        /// gives true. An empty value on either side allows the change.
        /// </summary>
        public static bool CanChangeCustomerPONumber(string savedCustomerPO, string comingCustomerPO, int length)
        {
            if (string.IsNullOrEmpty(comingCustomerPO) || string.IsNullOrEmpty(savedCustomerPO))
            {
                return true;
            }

            var savedCustomerPOtoCompare = savedCustomerPO;
            var realLength = length;

            if (savedCustomerPO.Length < realLength)
            {
                realLength = savedCustomerPO.Length;
            }

            savedCustomerPOtoCompare = savedCustomerPOtoCompare.Substring(0, realLength);

            if (comingCustomerPO == savedCustomerPOtoCompare)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and reads the first four bytes as an Int32 in machine
        /// byte order. Unlike string.GetHashCode, the result is the same across processes, and it
        /// can be negative.
        /// </summary>
        public static int StringToNumber(this string str)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToInt32(md5.ComputeHash(Encoding.UTF8.GetBytes(str)), 0);
            }
        }

        /// <summary>
        /// Spaces become underscores, and commas, semicolons and colons are removed: "Acme, Inc."
        /// gives "Acme_Inc.". Null or empty input gives an empty string.
        /// </summary>
        public static string GetEmailFormattedCompanyName(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            return str.Replace(" ", "_")
                      .Replace(",", "")
                      .Replace(";", "")
                      .Replace(":", "");
        }

        public static string FormatIfNotEmpty(this string str, [StringSyntax("CompositeFormat")] string pattern)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            return string.Format(pattern, str);
        }

        /// <summary>
        /// Whitespace-only input comes back untouched. Otherwise the trimmed text is cut to
        /// maxLength-1 characters plus an ellipsis, so the result is exactly maxLength long: "Hello
        /// world" with 5 gives "Hell…".
        /// </summary>
        public static string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrWhiteSpace(value))
                return value;

            value = value.Trim();

            if (value.Length > maxLength)
                return value.Substring(0, maxLength - 1) + "…";

            return value;
        }

        /// <summary>
        /// CRLF is listed first so a Windows line break counts as one break rather than as a CR and
        /// an LF.
        /// </summary>
        private static readonly Regex LineBreakRegex = new(@"\r\n|\r|\n", RegexOptions.Compiled);

        public static string NormalizeNewLines(this string value)
        {
            return string.IsNullOrEmpty(value)
                ? value
                : LineBreakRegex.Replace(value, "\r\n");
        }

        public static string ToHtmlLineBreaks(this string value)
        {
            return string.IsNullOrEmpty(value)
                ? value
                : LineBreakRegex.Replace(value, "<br>");
        }
    }
}
