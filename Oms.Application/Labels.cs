using System.Text.RegularExpressions;
using Oms.Domain;

namespace Oms.Application;

/// <summary>Reads marketplace, courier, order ID and Amazon document type from a label page's text.</summary>
public static class LabelMetadataDetector
{
    private static readonly (Marketplace Market, Regex Pattern)[] Markets =
    [
        (Marketplace.Meesho, new Regex(@"\bmeesho\b", RegexOptions.IgnoreCase)),
        (Marketplace.Flipkart, new Regex(@"\b(flipkart|ekart)\b", RegexOptions.IgnoreCase)),
        (Marketplace.Amazon, new Regex(@"\b(amazon(\.in)?|amzn)\b", RegexOptions.IgnoreCase)),
    ];

    private static readonly string[] Couriers =
    [
        "Delhivery", "Ekart", "Xpressbees", "Ecom Express", "Shadowfax", "Valmo", "Blue Dart", "DTDC",
        "Amazon Shipping", "India Post", "Gati", "Shiprocket"
    ];

    /// <summary>The one marketplace the text names; null when it names none or more than one.</summary>
    public static Marketplace? MarketplaceOf(string text)
    {
        var found = Markets.Where(m => m.Pattern.IsMatch(text ?? "")).Select(m => m.Market).ToArray();
        return found.Length == 1 ? found[0] : null;
    }

    /// <summary>The first known courier named in the text, or "".</summary>
    public static string Courier(string text)
    {
        text ??= "";
        return Couriers
            .Select(c => (Name: c, At: Regex.Match(text, @"\b" + Regex.Escape(c).Replace(@"\ ", @"\s*") + @"\b", RegexOptions.IgnoreCase)))
            .Where(c => c.At.Success)
            .OrderBy(c => c.At.Index)
            .Select(c => c.Name)
            .FirstOrDefault() ?? "";
    }

    /// <summary>The order ID printed on a label or invoice of the marketplace, or "".</summary>
    public static string OrderId(Marketplace marketplace, string text)
    {
        text ??= "";
        var pattern = marketplace switch
        {
            // Amazon: 3-7-7 digits, e.g. 402-1234567-1234567.
            Marketplace.Amazon => @"\b\d{3}-\d{7}-\d{7}\b",
            // Flipkart: OD followed by 15 or more digits.
            Marketplace.Flipkart => @"\bOD\d{15,}\b",
            // Meesho sub-orders: at least 8 digits, an underscore and the line number.
            _ => @"\b\d{8,}_\d+\b",
        };
        return Regex.Match(text, pattern, RegexOptions.IgnoreCase).Value.ToUpperInvariant();
    }

    /// <summary>"Invoice", "ShippingLabel" or "Unknown" for an Amazon page's text.</summary>
    public static string AmazonDocumentType(string text)
    {
        text ??= "";
        if (Regex.IsMatch(text, @"\b(tax\s+invoice|bill\s+of\s+supply|invoice\s+number)\b", RegexOptions.IgnoreCase)) return "Invoice";
        if (Regex.IsMatch(text, @"\b(ship\s+to|deliver\s+to|awb|tracking\s+(id|number))\b", RegexOptions.IgnoreCase)) return "ShippingLabel";
        return "Unknown";
    }
}

/// <summary>Orders label pages for printing and matches a page's text to an imported order.</summary>
public static class LabelPlanner
{
    /// <summary>
    /// "SKU" sorts by SKU, "Courier" by courier then SKU, "Courier then SKU" likewise; any other
    /// value keeps document and page order. Ties keep document and page order.
    /// </summary>
    public static IEnumerable<LabelPage> Sort(IEnumerable<LabelPage> pages, string sort)
    {
        var natural = pages.OrderBy(p => p.DocumentId, StringComparer.Ordinal).ThenBy(p => p.Page).ToArray();
        return (sort ?? "").Trim().ToLowerInvariant() switch
        {
            "sku" => natural.OrderBy(p => p.Sku, StringComparer.OrdinalIgnoreCase),
            "courier" or "courier then sku" => natural.OrderBy(p => p.Courier, StringComparer.OrdinalIgnoreCase).ThenBy(p => p.Sku, StringComparer.OrdinalIgnoreCase),
            _ => natural,
        };
    }

    /// <summary>The one order ID that stands as a whole word in the text; null when none or several do.</summary>
    public static string? MatchOrder(string text, IEnumerable<string> orderIds)
    {
        text ??= "";
        var found = orderIds
            .Where(id => !string.IsNullOrWhiteSpace(id))
            .Distinct(StringComparer.Ordinal)
            .Where(id => Regex.IsMatch(text, @"(?<![A-Za-z0-9])" + Regex.Escape(id.Trim()) + @"(?![A-Za-z0-9])", RegexOptions.IgnoreCase))
            .Take(2)
            .ToArray();
        return found.Length == 1 ? found[0] : null;
    }
}

/// <summary>Finds known SKUs in label text and splits a page's combined SKU field.</summary>
public static class SkuDetector
{
    /// <summary>Known SKUs found as whole tokens in the text, longest first, each once (ignoring case).</summary>
    public static IReadOnlyList<string> Extract(string text, IEnumerable<string> known)
    {
        text ??= "";
        var found = new List<string>();
        foreach (var sku in known.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim())
                     .Distinct(StringComparer.OrdinalIgnoreCase).OrderByDescending(s => s.Length))
        {
            // A SKU inside a longer SKU already found is not counted again.
            if (found.Any(f => f.Contains(sku, StringComparison.OrdinalIgnoreCase))) continue;
            if (Regex.IsMatch(text, @"(?<![A-Za-z0-9_.-])" + Regex.Escape(sku) + @"(?![A-Za-z0-9_-])", RegexOptions.IgnoreCase))
                found.Add(sku);
        }
        return found;
    }

    /// <summary>Splits "A + B" (the form pages store several SKUs in) into its trimmed, non-empty SKUs.</summary>
    public static string[] Split(string sku) =>
        (sku ?? "").Split('+', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}
