using System.Net;
using System.Text.RegularExpressions;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Turns an HTML mail body into readable plain text: script and style blocks are dropped, line
/// and block breaks become new lines, the other tags are removed and entities are decoded.
/// </summary>
public static class HtmlHelper
{
    private static readonly Regex ScriptStyle = new Regex(@"<(script|style|head)\b[^>]*>.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
    private static readonly Regex LineBreak = new Regex(@"<br\s*/?>|</(p|div|tr|li|h[1-6])\s*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex Tag = new Regex(@"<[^>]+>", RegexOptions.Compiled);
    private static readonly Regex Spaces = new Regex(@"[ \t]+", RegexOptions.Compiled);
    private static readonly Regex BlankLines = new Regex(@"(\r?\n\s*){3,}", RegexOptions.Compiled);

    public static string HtmlToPlainText(string html)
    {
        if (string.IsNullOrEmpty(html))
        {
            return string.Empty;
        }

        var text = ScriptStyle.Replace(html, string.Empty);
        text = LineBreak.Replace(text, "\n");
        text = Tag.Replace(text, string.Empty);
        text = WebUtility.HtmlDecode(text);
        text = Spaces.Replace(text, " ");
        text = BlankLines.Replace(text, "\n\n");

        return text.Trim();
    }
}
