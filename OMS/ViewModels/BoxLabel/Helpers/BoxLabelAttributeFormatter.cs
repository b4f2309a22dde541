/*
 * Joins attribute values into one comma-separated string: each value is trimmed, blanks are
 * dropped, duplicates are removed ignoring case, and the rest is sorted case-insensitively.
 */
namespace OMS.ViewModels.BoxLabel.Helpers;

public class BoxLabelAttributeFormatter
{
    public string Format(IEnumerable<string> values)
    {
        if (values == null) return string.Empty;

        var normalized = new List<string>();
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var value in values)
        {
            var item = value?.Trim();
            // The first spelling seen wins, so "Red" followed by "red" keeps "Red".
            if (string.IsNullOrEmpty(item) || !seen.Add(item)) continue;
            normalized.Add(item);
        }

        return normalized.Count == 0 ? string.Empty : string.Join(", ", normalized.OrderBy(x => x, StringComparer.OrdinalIgnoreCase));
    }
}
