using System.Net;
using System.Text;
using System.Web;

namespace OMS.Shared.Common.Helpers.Email
{
    /// <summary>
    /// Flattens typographic characters to ASCII and encodes apostrophes as &amp;#39;. Other
    /// characters decoded from entities, such as &lt; from &amp;lt;, are not re-encoded by
    /// Sanitize.
    /// </summary>
    public static class OutlookSanitizer
    {
        private static readonly Dictionary<char, char> CharMap = new()
        {
            // Dashes
            ['–'] = '-',  // en dash
            ['—'] = '-',  // em dash

            // Quotes
            ['‘'] = '\'', // left single
            ['’'] = '\'', // right single
            ['“'] = '"',  // left double
            ['”'] = '"',  // right double

            // Ellipsis
            ['…'] = '.',

            // NBSP
            [' '] = ' '
        };

        public static string Sanitize(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // 1) Decode *any* pre‑existing entities back into real characters
            //    (e.g. "&#39;" -> "'", "&lt;" -> "<", "&eacute;" -> "é")
            string decoded = WebUtility.HtmlDecode(input);

            // 2) Swap out any problematic Unicode
            StringBuilder sb = new(decoded.Length);
            foreach (char c in decoded)
            {
                // The map is one character to one, so an ellipsis becomes a single "." rather than
                // "...".
                if (CharMap.TryGetValue(c, out char rep))
                {
                    _ = sb.Append(rep);
                }
                else
                {
                    _ = sb.Append(c);
                }
            }
            string cleaned = sb.ToString();

            // 3) Encode single quotes, including those that came from curly quotes
            string safe = cleaned.Replace("'", "&#39;");

            return safe;
        }

        /// <summary>
        /// Sanitizes text for email subject fields using HttpUtility.HtmlEncode.
        /// </summary>
        public static string SanitizeSubject(string input)
        {
            string cleaned = Sanitize(input);
            if (string.IsNullOrEmpty(cleaned))
            {
                return cleaned;
            }

            // Example: "Shop’s & Co" is "Shop&#39;s & Co" after Sanitize and "Shop&amp;#39;s &amp;
            // Co" after encoding. It is "Shop&#39;s & Co" again after the next step.
            string encoded = HttpUtility.HtmlEncode(cleaned);
            
            // Convert &amp; back to & for better readability in subject line
            encoded = encoded.Replace("&amp;", "&");
            
            return encoded;
        }
    }
}
