/*
 * Reads a search entry that may carry a multiplier before "*" and a rate after "+" around the text
 * being searched for. CutMultiplicator returns just the text and GetMultiplicator returns the two
 * numbers, both using the same case analysis on the first "*" and the first "+", so their results
 * line up. CheckScanValue separately turns a multi-line scanner read into one string.
 */
using System.Linq;

namespace OMS.Shared.Common.Helpers
{
    public static class ItemSearchHelper
    {
        private const char MultiplicatorChar = '*';
        private const char RateChar = '+';

        // <summary>
        // Формат ввода - {Мультипликатор}*{Интересующий текст},
        //                {Интересующий текст}+{Ставка}
        //                {Мультипликатор}*{Интересующий текст}+{Ставка}
        // </summary>
        public static string CutMultiplicator(string search, bool supportMultiplicator = true)
        {
            if (!supportMultiplicator || string.IsNullOrEmpty(search))
            {
                return search;
            }

            // Only the first occurrence of each sign is used.
            var idxMultiplicator = search.IndexOf(MultiplicatorChar);
            var idxRate = search.IndexOf(RateChar);

            if (idxMultiplicator == -1 && idxRate == -1)
            {
                return search;
            }

            // "3*bolt" gives "bolt", "bolt+5" gives "bolt", and "3*bolt+5" falls through to the
            // last line, also giving "bolt".
            if (idxMultiplicator != -1 && idxRate == -1)
            {
                return search.Substring(idxMultiplicator + 1);
            }

            if (idxMultiplicator == -1 && idxRate != -1)
            {
                return search.Substring(0, idxRate);
            }

            // A "+" before the "*", as in "bolt+5*3", does not fit the format, so the entry is
            // searched as typed, and GetMultiplicator returns no numbers for it.
            if (idxMultiplicator != -1 && idxRate != -1 && idxRate < idxMultiplicator)
            {
                return search;
            }

            return search.Substring(idxMultiplicator + 1, idxRate - idxMultiplicator - 1);
        }

        public static MultiplicatorDto GetMultiplicator(string search, bool supportMultiplicator = true)
        {
            var multiplicator = new MultiplicatorDto();

            if (!supportMultiplicator || string.IsNullOrEmpty(search))
            {
                return multiplicator;
            }

            var idxMultiplicator = search.IndexOf(MultiplicatorChar);
            var idxRate = search.IndexOf(RateChar);

            if (idxMultiplicator == -1 && idxRate == -1)
            {
                return multiplicator;
            }

            if (idxMultiplicator != -1 && idxRate == -1)
            {
                // Text before "*" that does not parse, as in "x*bolt", leaves the multiplier unset
                // instead of failing.
                if (decimal.TryParse(search.Substring(0, idxMultiplicator), out var dec))
                {
                    multiplicator.Multiplicator = dec;
                }

                return multiplicator;
            }

            if (idxMultiplicator == -1 && idxRate != -1)
            {
                // The rate-only form reads the number after "+", as the combined form does.
                // So "bolt+5" gives rate 5.
                var strRate = search.Substring(idxRate + 1);

                // A rate typed as ".5" is padded to "0.5" before parsing, which uses the current
                // culture.
                if (strRate.StartsWith("."))
                {
                    strRate = "0" + strRate;
                }

                if (decimal.TryParse(strRate, out var dec))
                {
                    multiplicator.Rate = dec;
                }

                return multiplicator;
            }

            if (idxMultiplicator != -1 && idxRate != -1 && idxRate < idxMultiplicator)
            {
                return multiplicator;
            }

            // In the combined form, "3*bolt+.5" gives multiplier 3 and rate 0.5; each number is
            // parsed on its own, so one can fail while the other is still set.
            if (decimal.TryParse(search.Substring(0, idxMultiplicator), out var decMultiplicator))
            {
                multiplicator.Multiplicator = decMultiplicator;
            }

            var strRateOfMultiplicator = search.Substring(idxRate + 1, search.Length - idxRate - 1);

            if (strRateOfMultiplicator.StartsWith("."))
            {
                strRateOfMultiplicator = "0" + strRateOfMultiplicator;
            }

            if (decimal.TryParse(strRateOfMultiplicator, out var decRate))
            {
                multiplicator.Rate = decRate;
            }

            return multiplicator;
        }

        public static bool CheckScanValue(string scan, out string result)
        {
            if (string.IsNullOrEmpty(scan))
            {
                result = null;
                return false;
            }

            // A scan counts only when it contains a CRLF: "ABC\r\n123\r\n" splits into three parts
            // and joins the non-blank ones into "ABC123", while a single line returns false with a
            // null result.
            var split = scan.Split(new[] { "\r\n" }, System.StringSplitOptions.None);

            if (split.Length <= 1)
            {
                result = null;
                return false;
            }

            result = string.Join("", split.Where(x => !string.IsNullOrWhiteSpace(x)));

            return true;
        }
    }
}
