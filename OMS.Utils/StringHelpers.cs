using System.Text.RegularExpressions;

namespace OMS.Utils;

/// <summary>
/// Text helpers for messages and labels.
/// </summary>
public static class StringHelpers
{
    private static readonly Regex ChineseCharacters = new(@"\p{IsCJKUnifiedIdeographs}", RegexOptions.Compiled);

    /// <summary>
    /// True when the text holds a Chinese (CJK unified ideograph) character; false for null or empty text.
    /// </summary>
    public static bool ContainsChinese(string text)
    {
        return !string.IsNullOrEmpty(text) && ChineseCharacters.IsMatch(text);
    }

    /// <summary>
    /// Words a count of things from a template: "[\1\]" stands for the count and "[an]" for the article,
    /// "%s" for the plural ending. One gives the article and the singular ("an Allocated item"), more
    /// than one the count and the plural ("3 Allocated items"), none the plain text given for it.
    /// </summary>
    public static string Enumerable(int count, string template, string noneText)
    {
        if (count == 0)
        {
            return noneText;
        }

        var text = count == 1
            ? template.Replace(@"[\1\]", string.Empty).Replace("[an]", "an").Replace("%s", string.Empty)
            : template.Replace(@"[\1\]", count.ToString()).Replace("[an]", string.Empty).Replace("%s", "s");

        return Regex.Replace(text, @"\s{2,}", " ").Trim();
    }
}
