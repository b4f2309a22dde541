/*
 * Reads portal date text and filters and sorts pending rows for display. Dispatch dates are tried
 * as ISO first, then as day-month text read in British order, with a missing year guessed near
 * today. Apply combines all option filters, including SlaMatches, picks one of five orderings with
 * portal position as tie-breaker, and materialises the result.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Oms.Desktop;

public sealed record MeeshoBrowseOptions(
    string Sku = "",
    string Search = "",
    string Sort = "Portal order",
    string Sla = "All SLA",
    DateOnly? DueFrom = null,
    DateOnly? DueTo = null,
    string Scope = "All Ready",
    string PrintRecord = "All print records",
    bool SelectedOnly = false);

public static partial class MeeshoBrowse
{
    public static DateOnly? ParseDispatchDate(string text, DateOnly today)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;
        // ISO text is tried first; an ISO-shaped match that is not a valid date falls through to
        // the day-month pattern.
        var iso = IsoDate().Match(text);
        if (iso.Success && DateOnly.TryParseExact(iso.Value, "yyyy-MM-dd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var isoResult))
            return isoResult;
        var match = Date().Match(text);
        if (!match.Success) return null;
        // Without a four-digit year in the match, today's year is appended before parsing, so "5
        // Jan" is read in the current year, and a numeric form like 05/01/yyyy is read day first.
        bool explicitYear = YearInDate().IsMatch(match.Value);
        if (!DateOnly.TryParse(match.Value + (explicitYear ? "" : " " + today.Year),
                CultureInfo.GetCultureInfo("en-GB"), DateTimeStyles.AllowWhiteSpaces, out var result))
            return null;
        if (!explicitYear)
        {
            // A guessed year landing more than 183 days from today is moved one year toward it: in
            // late December, "2 Jan" first parses about 360 days back, so it moves to next year.
            var delta = result.DayNumber - today.DayNumber;
            if (delta > 183) result = result.AddYears(-1);
            else if (delta < -183) result = result.AddYears(1);
        }
        return result;
    }

    /// <summary>
    /// Returns null unless the text has four consecutive digits, so a time-only or yearless string
    /// is not parsed with a filled-in date; otherwise it parses en-GB, assuming the local offset.
    /// </summary>
    public static DateTimeOffset? ParseOrderDate(string value)
    {
        if (string.IsNullOrWhiteSpace(value)
            || !DateTokens().IsMatch(value))
            return null;
        return DateTimeOffset.TryParse(value, CultureInfo.GetCultureInfo("en-GB"),
            DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, out var parsed)
            ? parsed
            : null;
    }

    [GeneratedRegex(@"\b\d{1,2}[\s/-]+[A-Za-z]{3,9}(?:[\s,/-]+\d{4})?\b|\b\d{1,2}/\d{1,2}/\d{4}\b")]
    private static partial Regex Date();

    [GeneratedRegex(@"\b\d{4}-\d{2}-\d{2}\b")]
    private static partial Regex IsoDate();

    [GeneratedRegex(@"\b\d{4}\b")]
    private static partial Regex YearInDate();

    [GeneratedRegex(@"\d{4}")]
    private static partial Regex DateTokens();

    public static MeeshoPendingRow[] Apply(
        IEnumerable<MeeshoPendingRow> rows, MeeshoBrowseOptions options, DateOnly today)
    {
        // A comparison of nullable dates is false when either side is null, so only a fully set,
        // reversed range throws.
        if (options.DueFrom > options.DueTo)
            throw new ArgumentException("SLA From date must be on or before To date.");
        // All clauses must hold, and each one passes when its option is empty or at its default,
        // so default options keep every row. Due-date bounds drop rows with no due date, and a row
        // with no state counts as never printed.
        IEnumerable<MeeshoPendingRow> query = rows.Where(row =>
            (options.Sku.Length == 0 || row.Sku.Equals(options.Sku, StringComparison.OrdinalIgnoreCase))
            && (options.Search.Length == 0 || string.Join(' ',
                    row.LineId, row.Sku, row.ProductName, row.DisplaySize)
                .Contains(options.Search, StringComparison.OrdinalIgnoreCase))
            && (!options.SelectedOnly || row.Selected)
            && (options.Scope is not ("New batch only" or "Latest OMS batch") || row.IsCurrentBatch)
            && (options.Scope != "Earlier Ready only" || !row.IsCurrentBatch)
            && (options.PrintRecord != "No OMS print record" || (row.State?.PrintSubmissions ?? 0) == 0)
            && (options.PrintRecord != "Print submitted before" || row.State?.PrintSubmissions > 0)
            && (options.DueFrom is not { } from || row.DueDate is { } due && due >= from)
            && (options.DueTo is not { } to || row.DueDate is { } dueTo && dueTo <= to)
            && SlaMatches(row, options.Sla, today));
        // Unknown sort names fall back to portal order; "SLA soonest" sorts on the null test
        // first, so rows without a due date go last.
        query = options.Sort switch
        {
            "SKU A–Z" => query.OrderBy(r => r.Sku, StringComparer.OrdinalIgnoreCase)
                .ThenBy(r => r.PortalPosition),
            "New to old" => query.OrderByDescending(r => r.SortTime)
                .ThenBy(r => r.PortalPosition),
            "Old to new" => query.OrderBy(r => r.SortTime)
                .ThenBy(r => r.PortalPosition),
            "SLA soonest" => query.OrderBy(r => r.DueDate is null)
                .ThenBy(r => r.DueDate).ThenBy(r => r.PortalPosition),
            _ => query.OrderBy(r => r.PortalPosition)
        };
        return query.ToArray();
    }

    /// <summary>
    /// "Breached" also matches rows whose due date has passed, whatever the status says; day
    /// windows include both ends, so "Next 3 days" spans four days, and any other filter matches
    /// every row.
    /// </summary>
    private static bool SlaMatches(MeeshoPendingRow row, string filter, DateOnly today)
    {
        var due = row.DueDate;
        var status = row.EffectiveSlaStatus;
        return filter switch
        {
            "Breached" => status.Contains("Breached", StringComparison.OrdinalIgnoreCase)
                || due is { } breached && breached < today,
            "Breaching soon" => status.Contains("Breaching", StringComparison.OrdinalIgnoreCase),
            "Due today" => due == today,
            "Due tomorrow" => due == today.AddDays(1),
            "Next 3 days" => due is { } d3 && d3 >= today && d3 <= today.AddDays(3),
            "Next 7 days" => due is { } d7 && d7 >= today && d7 <= today.AddDays(7),
            "No due date" => due is null,
            _ => true
        };
    }
}
