/*
 * Builds the text shown for items that need attention. BuildSummaryLine stacks the reason's
 * description in upper case, the line and item numbers, an optional description and memo, and a
 * user and date footer, each on its own CRLF-separated line. BuildSummary maps raw tuples through
 * it and joins the blocks with an empty line between them.
 */
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Builders for the PickOrderItem.AttentionNeeded summary string. Centralizes both the
/// per-line format ("REASON\r\nLine #: N\r\nItem #: ...\r\nMemo\r\nuserName — date") and the join
/// with a blank line between multiple lines.
/// </summary>
public static class PickOrderItemAttentionHelper
{
    public static string BuildSummaryLine(
        int attentionNeededLineNumber,
        string itemName,
        string itemDescription,
        PickOrderItemAttentionNeededReason reason,
        string memo,
        string userName,
        DateTime? date)
    {
        var line = reason.GetEnumFlagDescription().ToUpperInvariant();
        line += $"\r\nLine #: {attentionNeededLineNumber}";
        line += $"\r\nItem #: {itemName}";

        if (!string.IsNullOrEmpty(itemDescription))
        {
            line += $"\r\n{itemDescription}";
        }

        if (!string.IsNullOrEmpty(memo))
        {
            line += $"\r\n{memo}";
        }

        // A null date interpolates as empty text, so the footer ends right after the dash; a null
        // user name leaves only the dash and the date.
        line += $"\r\n{userName ?? ""} — {date:MM/dd/yyyy hh:mm tt}";
        return line;
    }

    public static string BuildSummary(IEnumerable<(int AttentionNeededLineNumber,
        string ItemName,
        string ItemDescription,
        int Reason,
        string Memo,
        string UserName,
        DateTime? Date)> details)
    {
        // Reason arrives as an int and is cast straight to the enum before it is described; an
        // empty sequence joins to an empty string.
        return string.Join("\r\n\r\n", details.Select(d => BuildSummaryLine(
            d.AttentionNeededLineNumber, d.ItemName, d.ItemDescription,
            (PickOrderItemAttentionNeededReason)d.Reason, d.Memo, d.UserName, d.Date)));
    }
}
