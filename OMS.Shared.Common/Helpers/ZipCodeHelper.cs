using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Zip code range checks for tax settings. Zips are compared by their leading digits as numbers
/// when both sides are numeric (so "01234" and "1234" are equal, ZIP+4 suffixes are ignored),
/// otherwise as text, ignoring case.
/// </summary>
public static class ZipCodeHelper
{
    /// <summary>
    /// A blank zip, or a range with no bounds at all, never matches. A single bound leaves the
    /// other side of the range open.
    /// </summary>
    public static bool MatchZipCode(string zipCode, string zipCodeFrom, string zipCodeTo)
    {
        if (string.IsNullOrWhiteSpace(zipCode))
        {
            return false;
        }

        if (string.IsNullOrWhiteSpace(zipCodeFrom) && string.IsNullOrWhiteSpace(zipCodeTo))
        {
            return false;
        }

        if (!string.IsNullOrWhiteSpace(zipCodeFrom) && Compare(zipCode, zipCodeFrom) < 0)
        {
            return false;
        }

        if (!string.IsNullOrWhiteSpace(zipCodeTo) && Compare(zipCode, zipCodeTo) > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// An empty range is valid; a half-filled range is not; a filled range needs From not after To.
    /// </summary>
    public static bool IsValidRange(IZipCodeRange range)
    {
        if (range == null)
        {
            return true;
        }

        var hasFrom = !string.IsNullOrWhiteSpace(range.ZipCodeFrom);
        var hasTo = !string.IsNullOrWhiteSpace(range.ZipCodeTo);

        if (!hasFrom && !hasTo)
        {
            return true;
        }

        if (hasFrom != hasTo)
        {
            return false;
        }

        return Compare(range.ZipCodeFrom, range.ZipCodeTo) <= 0;
    }

    private static int Compare(string left, string right)
    {
        var l = MainPart(left);
        var r = MainPart(right);

        if (long.TryParse(l, out var ln) && long.TryParse(r, out var rn))
        {
            return ln.CompareTo(rn);
        }

        return string.Compare(l, r, StringComparison.OrdinalIgnoreCase);
    }

    private static string MainPart(string zip)
    {
        var trimmed = zip.Trim();
        var dash = trimmed.IndexOf('-');

        return dash > 0 ? trimmed.Substring(0, dash) : trimmed;
    }
}
