/*
 * Splits action-log message templates into plain text and placeholder tags, keeping their order so
 * each tag can later be replaced by a value. Split walks the regex matches left to right and emits
 * the text between matches as well as each match itself.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace OMS.Utils.Helpers
{
    public class ActionLogParseHelper
    {
        /// <summary>
        /// Placeholder tags as they appear in log templates; each fits TagMatchPattern, so Split
        /// returns it as a separate part.
        /// </summary>
        public const string ItemTag = "<ItemName>";
        public const string ChildTag = "<ChildItemName>";
        public const string RouteTag = "<RouteNumber>";
        public const string NewQtyTag = "<NewQty>";
        public const string OldQtyTag = "<OldQty>";
        public const string QtyTag = "<Qty>";
        public const string OldFieldValueTag = "<OldFieldValue>";
        public const string NewFieldValueTag = "<NewFieldValue>";
        public const string PlaceTag = "<Place>";
        public const string RemoteEventDateTag = "<RemoteEventDate>";

        public static string TagMatchPattern = "<[A-z]+>";

        /// <summary>
        /// For "Moved &lt;Qty&gt; to &lt;Place&gt;" the result is "Moved ", "&lt;Qty&gt;", " to ",
        /// "&lt;Place&gt;". A null or empty message gives an empty list, and a message with no
        /// match gives the whole message as its only part.
        /// </summary>
        public static IEnumerable<string> Split(string message, string pattern)
        {
            var list = new List<string>();
            if (string.IsNullOrEmpty(message)) return list;

            int pos = 0;
            MatchCollection matches = Regex.Matches(message, pattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            if (matches.Count < 1)
            {
                list.Add(message);
                return list;
            }

            foreach (Match match in matches)
            {
                // Text before a match is added only when it is not empty, so a leading tag or two
                // adjacent tags add no empty string.
                if (match.Index > pos) list.Add(message.Substring(pos, match.Index - pos));

                list.Add(match.Value);

                pos = match.Index + match.Length;
            }

            if (pos < message.Length) list.Add(message.Substring(pos));

            return list;
        }
    }
}
