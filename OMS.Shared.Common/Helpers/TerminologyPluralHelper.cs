/*
 * Turns an English singular noun into a plural with suffix rules, and corrects configured plurals
 * that were formed by simply appending s. PluralOrDerived is the entry point. A non-blank
 * configured plural goes through CorrectNaivePlural, which strips its s and reruns Pluralize;
 * otherwise the singular is pluralized directly. Trailing whitespace is kept, and all-caps input
 * stays all-caps.
 */
using System;

namespace OMS.Shared.Common.Helpers
{
    public static class TerminologyPluralHelper
    {

        public static string Pluralize(string singular)
        {
            if (string.IsNullOrWhiteSpace(singular))
                return singular;

            var core = singular.TrimEnd();
            var suffix = singular.Substring(core.Length);
            var lower = core.ToLowerInvariant();

            string plural;

            // Rules are tried in order: knife becomes knives, leaf leaves, city cities (but day
            // days, since a vowel precedes the y), box boxes, and anything else gets s. Words
            // ending in a listed exception such as roof or chief skip the f rules and fall
            // through, giving roofs.
            if (lower.EndsWith("fe", StringComparison.Ordinal) && !IsPlainSException(lower))
                plural = core.Substring(0, core.Length - 2) + "ves";
            
            else if (lower.EndsWith("f", StringComparison.Ordinal) && !IsPlainSException(lower))
                plural = core.Substring(0, core.Length - 1) + "ves";
           
            else if (lower.EndsWith("y", StringComparison.Ordinal) && core.Length > 1 && !IsVowel(lower[lower.Length - 2]))
                plural = core.Substring(0, core.Length - 1) + "ies";
            
            else if (lower.EndsWith("s", StringComparison.Ordinal)
                     || lower.EndsWith("x", StringComparison.Ordinal)
                     || lower.EndsWith("z", StringComparison.Ordinal)
                     || lower.EndsWith("ch", StringComparison.Ordinal)
                     || lower.EndsWith("sh", StringComparison.Ordinal))
                plural = core + "es";
            
            else
                plural = core + "s";

            // The plural is built from the original core, so mixed casing is kept ("City" gives
            // "Cities"). Only an all-caps core is uppercased ("CITY" gives "CITIES").
            return MatchCasing(core, plural) + suffix;
        }

        public static string PluralOrDerived(string configuredPlural, string singular)
        {
            if (!string.IsNullOrWhiteSpace(configuredPlural))
                return CorrectNaivePlural(configuredPlural);

            return Pluralize(singular);
        }

        /// <summary>
        /// Strips a single trailing s, re-pluralizes, and uses the result when it differs. "Citys"
        /// becomes "Cities" and "Boxs" becomes "Boxes", while "Orders" comes back unchanged. Words
        /// ending in ss, such as "Class", are left alone.
        /// </summary>
        private static string CorrectNaivePlural(string configuredPlural)
        {
            var core = configuredPlural.TrimEnd();

            if (core.Length < 2 || !core.EndsWith("s", StringComparison.OrdinalIgnoreCase))
                return configuredPlural;

            if (core.EndsWith("ss", StringComparison.OrdinalIgnoreCase))
                return configuredPlural;

            var derived = Pluralize(core.Substring(0, core.Length - 1));

            if (!string.Equals(derived, core, StringComparison.Ordinal))
            {
                return derived + configuredPlural.Substring(core.Length);
            }

            return configuredPlural;
        }

        private static bool IsPlainSException(string lower)
        {
            return lower.EndsWith("roof", StringComparison.Ordinal)
                   || lower.EndsWith("chief", StringComparison.Ordinal)
                   || lower.EndsWith("belief", StringComparison.Ordinal)
                   || lower.EndsWith("proof", StringComparison.Ordinal)
                   || lower.EndsWith("chef", StringComparison.Ordinal)
                   || lower.EndsWith("cliff", StringComparison.Ordinal)
                   || lower.EndsWith("staff", StringComparison.Ordinal);
        }

        private static bool IsVowel(char c)
        {
            return c == 'a' || c == 'e' || c == 'i' || c == 'o' || c == 'u';
        }

        private static string MatchCasing(string original, string plural)
        {
            if (original.Length == 0)
                return plural;

            var allUpper = true;

            foreach (var c in original)
            {
                if (char.IsLetter(c) && !char.IsUpper(c))
                {
                    allUpper = false;
                    break;
                }
            }

            return allUpper ? plural.ToUpperInvariant() : plural;
        }
    }
}
