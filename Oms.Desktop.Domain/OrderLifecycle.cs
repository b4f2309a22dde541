/*
 * Decides whether an order status text is a terminal one.
 */
using System.Text.RegularExpressions;

namespace Oms.Domain;

public static class OrderLifecycle
{
    /// <summary>
    /// Trimmed, case-insensitive prefix match, with null read as empty: "Shipped today" is
    /// terminal, "shippedx" is not.
    /// </summary>
    public static bool IsTerminal(string? status) =>
        Regex.IsMatch((status ?? "").Trim(), @"^(shipped|cancelled|canceled|delivered|returned|picked\s*up|in\s*transit)\b", RegexOptions.IgnoreCase);
}
