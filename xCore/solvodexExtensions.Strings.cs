/*
 * Holds static string helpers for stripping or replacing unwanted characters, 1-based VB-style
 * substring cutting (xMid, xLeft, xRight) that the byte- and XML-length trimmers build on,
 * null-aware checks, XML entity escaping from one lazily built shared dictionary, enum parsing and
 * attribute lookup, hex decoding, SHA-256 hashing, and DataView/DataTable conversions. Most catch
 * blocks hand the exception to modLogger.Logger and throw again. ToHtml instead logs the error and
 * returns its input.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace xCore;

public static partial class solvodexExtensions
{
    /// <summary>
    /// Builds a regex character class from the code points 0 to 31 plus 129 and deletes every
    /// match, so "a\tb\r\n" becomes "ab".
    /// </summary>
    public static string RemoveNonPrintableChars(string text)
    {
        string unprintable = string.Empty,
               pattern;
        int i;

        // The bound is inclusive, so the class gets 32 control characters before 129 is added.
        for (i = 0; i <= 31; i++)
            unprintable += Conversions.ToString(Strings.ChrW(i));

        unprintable += Conversions.ToString(Strings.ChrW(129));

        pattern = "[" + unprintable + "]";
        if (Regex.IsMatch(text, pattern))
        {
            text = Regex.Replace(text, pattern, "");
        }

        return text;
    }

    /// <summary>
    /// char.IsLetterOrDigit accepts any Unicode letter or digit, so "é-1 x" becomes "é1x".
    /// </summary>
    public static string RemoveNonAlphaNumerics(string text)
    {
        return string.Concat(text.Where(char.IsLetterOrDigit).ToArray());
    }

    /// <summary>
    /// Only the plain space is kept among whitespace; tabs and line breaks are removed.
    /// </summary>
    public static string RemoveNonAlphaNumericsAllowSpaces(string text)
    {
        return string.Concat(text.Where(x => char.IsLetterOrDigit(x) || x == ' ').ToArray());
    }

    /// <summary>
    /// Matches every character outside A–Z, a–z, 0–9 and _ ' ! - ( ) . *; the space is not in the
    /// allowed set.
    /// </summary>
    private static Regex regexConformFileName = new Regex(@"[^A-Za-z0-9_'!\-\(\)\.\*]", RegexOptions.Compiled);

    /// <summary>
    /// Checks values according to filename rules. Example the erro: Illegal characters in path.
    /// </summary>
    /// <param name="text"> value to be checked</param>
    /// <param name="newValue"> value to be replaced, if there is an illegal character</param>
    /// <param name="valueIfEmpty"> value to be used, if the entire text value was taken out</param>
    /// <returns></returns>
    public static string ConformFileName(string text, string newValue = "", string valueIfEmpty = "")
    {
        string returnvalue;

        // Each disallowed character is replaced on its own, so "a b?c" with newValue "_" gives
        // "a_b_c".
        returnvalue = regexConformFileName.Replace(text, newValue);
        
        // The result can only be empty when every character was disallowed and newValue is empty,
        // e.g. "?? " with the defaults yields valueIfEmpty.
        if (returnvalue.Length <= 0)
            return valueIfEmpty;

        return returnvalue;
    }


    /// <summary>
    /// char.IsPunctuation excludes symbol categories, so "a+b$c!" becomes "abc!".
    /// </summary>
    public static string RemoveNonAlphaNumericsAllowSpacesPunctuation(string text)
    {
        return new string(text.Where(x => char.IsLetterOrDigit(x) || char.IsPunctuation(x) || x == ' ').ToArray());

    }
    public static string RemoveNewLineChars(string text, string delimiter = " ")
    {
        // "\r\n" is replaced first so a Windows line break yields one delimiter rather than two;
        // "a\r\nb" becomes "a b".
        return text.Replace("\r\n", delimiter).Replace("\r", delimiter).Replace("\n", delimiter);
    }

    public static string RemoveCommas(string text)
    {
        return text.Replace(",", "");
    }


    public static string ReplaceHtmlTagNotation(string text)
    {
        // Only the angle brackets are percent-encoded; '%' and every other character pass through
        // unchanged.
        return text.Replace("<", "%3C").Replace(">", "%3E");
    }


    /// <summary>
    /// Matches a single comma or double quote, bounded by the shared regex timeout from
    /// solvodexCore.
    /// </summary>
    private static Regex regex_COMMA_OR_QUOTE = new Regex("[,\"]", RegexOptions.Compiled, solvodexCore.DefaultRegexMatchTimeoutTimeSpan);

    /// <summary>
    /// Matches runs of spaces only; tabs and line breaks inside the text are not collapsed.
    /// </summary>
    private static Regex regex_TwoOrMoreSpaces = new Regex(" {2,}", RegexOptions.Compiled, solvodexCore.DefaultRegexMatchTimeoutTimeSpan);

    /// <summary>
    /// Multiple whitespace characters will be collapsed into a single space
    /// Trims spaces from the beginning and end of text. (TAB and new-line characters are retained)
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    /// <remarks>
    ///  Tab characters are allowed - they seem not to break Athena.
    ///   New-line and Carriage-return chars seem to break Athena.
    ///   Commas delimit columns in Athena. Commas and quotes are replaced with spaces.
    /// </remarks>
    public static string ConformAthenaValue(string text)
    {
        // Replacing before trimming matters: for ` "a, b" ` the quotes and comma become spaces,
        // Trim gives "a  b", and the collapse below gives "a b".
        string set_1 = regex_COMMA_OR_QUOTE.Replace(text, " "), returnvalue;

        returnvalue = set_1.Trim();

        //Multiple spaces are collapsed into a single space
        return regex_TwoOrMoreSpaces.Replace(returnvalue, " ");
    }


    public static string xRight(this string value, int length)
    {
        // Start is 1-based: for "abcdef" and length 2 it is 6 - 2 + 1 = 5, giving "ef"; a length
        // past the string's length clamps start to 1 and returns the whole text.
        return xMid(value, Math.Max(1, Strings.Len(value) - length + 1));
    }

    public static string xLeft(this string value, int length)
    {
        // A length larger than the text returns the whole text; a negative length becomes 0 in
        // xMid and returns "".
        return xMid(value, 1, length);
    }

    /// <summary>
    /// Keeps leading characters while their XML-escaped length stays within length, but returns
    /// them unescaped. For "a&amp;b" and 5: "a" counts 1, "&amp;" adds "&amp;amp;" for 5, "b" would
    /// make 6 and stops the loop, giving "a&amp;".
    /// </summary>
    public static string xLeftXmlEscapedLength(string value, int length)
    {
        string trimvalue;

        try
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder forCountOnly = new StringBuilder();

            int i;

            for (i = 0; i <= value.Length - 1; i++)
            {
                // Each character is escaped on its own, so the running count grows by the entity
                // length of that character.
                forCountOnly.Append(XmlEscape(value[i].ToString()));

                if (forCountOnly.Length <= length)
                    sb.Append(value[i]);
                else
                    break;
            }
            trimvalue = sb.ToString();
        }
        catch (Exception ex)
        {
            xCore.modLogger.Logger.LogException(ex, "xLeftXmlEscapedLength");
            // A bare throw keeps the original stack trace after logging.
            throw;
        }

        return trimvalue;

    }

    public static string xLeftBytes(string value, int maxBytes)
    {
        string trimvalue;

        try
        {
            // Starts from the first maxBytes characters, then drops one trailing character at a
            // time until GetBytes reports no more than maxBytes bytes.
            trimvalue = xLeft(value, maxBytes);

            while (GetBytes(trimvalue).Count() > maxBytes)
            {
                trimvalue = trimvalue.Substring(0, trimvalue.Length - 1);
            }
        }
        catch (Exception ex)
        {
            // The exception returned by LogException_LogOnly is what gets thrown.
            throw xCore.modLogger.Logger.LogException_LogOnly(ex, "xLeftBytes");
        }

        return trimvalue;

    }

    public static string xMid(this string value, int start)
    {
        // Strings.Len(value) as the length is always enough to reach the end from any start.
        return xMid(value, start, Strings.Len(value));
    }

    public static string xMid(this string value, int start, int length)
    {
        try
        {
            // Strings.Mid is 1-based and throws for a start below 1; that error is logged and
            // thrown again, while a negative length is clamped to 0 and gives "".
            return Strings.Mid(value, start, Math.Max(0, length));
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException_LogOnly(ex, "xMid");
        }
    }

    [DebuggerStepThrough]
    public static string xReplace(this string value, string oldValue, string newValue)
    {
        // Null or empty input returns "" without running Replace, which is ordinal and
        // case-sensitive.
        if (IsNullOrEmpty(value))
            return "";
        else
            return value.Replace(oldValue, newValue);
    }

    /// <summary>
    /// Replace only the first instace of the string
    /// </summary>
    public static string xReplaceFirst(this string value, string oldValue, string newValue)
    {
        return xReplaceFirst(value, oldValue, newValue, 0);
    }

    /// <summary>
    /// Replace only the first instace of the string
    /// </summary>
    public static string xReplaceFirst(this string value, string oldValue, string newValue, int startIndex)
    {
        if (IsNullOrEmpty(value))
        {
            return "";
        }

        // The search is ordinal but case-insensitive, and only the first hit is replaced: "Foo
        // foo" with "FOO" and "x" gives "x foo".
        int ndx = value.IndexOf(oldValue, startIndex, StringComparison.OrdinalIgnoreCase);
        if (ndx == -1)
        {
            // No match returns the input unchanged.
            return value;
        }
        else
        {
            return string.Format("{0}{1}{2}",
                // 2. take text up to pattern found
                value.Substring(0, ndx),
                // 3. then add new text
                newValue,
                // 4. then add rest of text
                value.Substring(ndx + oldValue.Length));
        }
    }

    public static string xMid(this string value, string stringFrom, string stringTo)
    {
        string trimvalue;

        try
        {
            // When stringFrom is absent, the whole value is returned rather than "".
            int index = value.IndexOf(stringFrom, StringComparison.Ordinal);

            if (index < 0)
                return value;

            string valueFrom = value.Substring(index);

            // Searching from stringFrom.Length keeps the end marker from matching the start marker
            // itself, e.g. with "|" for both. For "x[ab]y" with "[" and "]", valueFrom is "[ab]y",
            // endIndex is 3, and the result is "ab"; a missing end marker gives "".
            int endIndex = valueFrom.IndexOf(stringTo, stringFrom.Length, StringComparison.Ordinal);

            trimvalue = endIndex < 0 ? "" : valueFrom.Substring(stringFrom.Length, endIndex - stringFrom.Length);
            
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException(ex, "xMid");
        }

        return trimvalue;
    }

    /// <summary>
    /// Returns the value with its first letter in upper case and the rest in lower case.
    /// </summary>
    /// <param name="value"></param>
    public static string ToCamelCase(string value)
    {
        // Any other length, including an empty string, goes through xMid, so "hELLO" becomes
        // "Hello" and "" stays "".
        if (value.Length == 1)
        {
            return value.ToUpper();
        }
        else
        {
            return xMid(value, 1, 1).ToUpper() + xMid(value, 2).ToLower();
        }
    }

    public static string ToCamelCase(solvodexList words)
    {
        string concatenatedValue = "";

        // Each word is capitalized the same way and joined with no separator: "hello" and "WORLD"
        // give "HelloWorld".
        foreach (string word in words)
        {
            if (word.Length == 1)
            {
                concatenatedValue += word.ToUpper();
            }
            else
            {
                concatenatedValue += xMid(word, 1, 1).ToUpper() + xMid(word, 2).ToLower();
            }
        }

        return concatenatedValue;
    }

    /// <summary>
    /// Given a value with URL encoded and new lines, return an HTML-ready text 
    /// Optionally add <html> and <body> tags to junks it together as a unit
    /// </summary>
    /// <param name="value"></param>
    /// <param name="wrapWithHtmlTags">If TRUE, wrap the value with <html><body> tags</param>
    /// <returns></returns>
    /// <remarks>
    /// Wrap with html/body tags to structure it for use within an email client
    /// Example output, before being wrapped with <html> tags
    /// 
    /// Hi<br><br>
    /// This is an email with 
    /// <strong><span style='color:#FF0000'>HTML FORMATTING</span></strong>.
    /// </remarks>
    public static string ToHtml(string value, bool wrapWithHtmlTags = true)
    {
        try
        {
            // A null input is caught below, logged, and null is returned.
            if (value is null)
                throw new Exception("String cannot be empty");

            // The order matters. Decoding runs before HTML-encoding, so "%3C" or "<" in the input
            // both end up as "&lt;" and never as live markup. URL decoding also turns '+' into a
            // space.
            value = HttpUtility.UrlDecode(value);

            // Only "\r\n" pairs become <br> (a count of -1 means all of them); a lone "\n" is left
            // as is. "Hi\r\n\r\nthere" becomes "Hi<br><br>there".
            string returnValue = Strings.Replace(WebUtility.HtmlEncode(value), "\r\n", "<br>", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);

            if (wrapWithHtmlTags)
                returnValue = "<html><body style='font-size:11.0pt;font-family:Calibri,sans-serif;'>" + returnValue + "</body></html>";

            return returnValue;

        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex, "ToHtml");
        }

        // Reached only after a logged failure; value is the URL-decoded text if decoding had
        // already run.
        return value;
    }

    public static bool xIsDate(string value)
    {
        if (IsNullOrEmpty(value))
            return false;
        else
        {
            DateTime date;
            // TryParse uses the current culture, and the parsed date is discarded.
            return DateTime.TryParse(value, out date);
        }
    }

    /// <summary>
    /// Returns true for null or whitespace and for a case-insensitive match of "0", "0.0", "false",
    /// "null" or a lone NUL character; "00" and "0.00" return false.
    /// </summary>
    public static bool IsEmptyZeroFalse(this string value)
    {
        if (IsNullOrWhiteSpace(value))
            return true;
        if (Operators.CompareString(value, "0", true) == 0)
            return true;
        if (Operators.CompareString(value, "0.0", true) == 0)
            return true;
        if (Operators.CompareString(value, "False", true) == 0)
            return true;
        if (Operators.CompareString(value, "null", true) == 0)
            return true;
        if (Operators.CompareString(value, "\0", true) == 0)
            return true;
        else
            return false;

    }

    [DebuggerStepThrough]
    public static bool Contains(string source, string value, StringComparison comparisonType)
    {
        // A null source returns false; an empty value makes IndexOf return 0 and the method return
        // true.
        if (source == null)
            return false;

        return source.IndexOf(value, comparisonType) >= 0;

    }

    public static bool StartsWith(string source, params string[] list)
    {
        // Defaults to OrdinalIgnoreCase; the first matching prefix returns true and an empty list
        // returns false.
        return StartsWith(source, StringComparison.OrdinalIgnoreCase, list);
    }

    public static bool StartsWith(string source, StringComparison comparisonType, params string[] list)
    {
        // A null source throws NullReferenceException once the list has an entry.
        foreach (string obj in list)
        {
            if (source.StartsWith(obj, comparisonType))
                return true;
        }
        return false;
    }

    public static bool EndsWith(string source, params string[] list)
    {
        // Defaults to OrdinalIgnoreCase; an empty list returns false.
        return EndsWith(source, StringComparison.OrdinalIgnoreCase, list);
    }

    public static bool EndsWith(string source, StringComparison comparisonType, params string[] list)
    {
        foreach (string obj in list)
        {
            if (source.EndsWith(obj, comparisonType))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Removes non-ASCII characters
    /// </summary>
    public static string RemoveNonASCII(string value)
    {
        // Null or empty input is returned as is.
        if (string.IsNullOrEmpty(value)) return value;
        // Works per UTF-16 code unit, so "café" becomes "caf" and both halves of a surrogate pair
        // are removed.
        return Regex.Replace(value, @"[^\u0000-\u007F]", string.Empty);
    }
    public static string ReplaceNonASCII(string value, string replaceValue = " ")
    {
        if (string.IsNullOrEmpty(value)) return value;
        // Each code unit is replaced separately, so a character outside the Basic Multilingual
        // Plane yields two copies of replaceValue.
        return Regex.Replace(value, @"[^\u0000-\u007F]", replaceValue);
    }

    private static Regex regex_NonASCII = new Regex(@"[^\u0000-\u007F]", RegexOptions.Compiled);


    public static bool ContainsNonASCII(string value)
    {
        return regex_NonASCII.IsMatch(value);
    }

    public static string RemoveInvalidFileNameChars(string pathName)
    {
        // The set depends on the platform but always includes '/', so "a/b" becomes "ab".
        var invalidChars = Path.GetInvalidFileNameChars();

        // Text with none of the characters is returned without running any Replace.
        if (pathName.IndexOfAny(invalidChars) == -1)
            return pathName;

        foreach (char item in invalidChars)
        {
            pathName = pathName.Replace(Conversions.ToString(item), "");
        }

        return pathName;
    }

    /// <summary>
    /// \D is any non-digit; without ECMAScript mode \d also accepts non-Latin decimal digits, so
    /// "12.5" matches because of the '.' and "" does not.
    /// </summary>
    private static Regex regex_NonNumeric = new Regex(@"\D", RegexOptions.Compiled);


    public static bool ContainsNonNumeric(this string value)
    {
        return regex_NonNumeric.IsMatch(value);
    }

    [DebuggerStepThrough]
    public static bool IsNullOrEmpty([NotNullWhen(false)] this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    [DebuggerStepThrough]
    public static bool IsNotNullOrEmpty([NotNullWhen(true)] this string value)
    {
        return !string.IsNullOrEmpty(value);
    }

    [DebuggerStepThrough]
    public static bool IsNullOrWhiteSpace([NotNullWhen(returnValue: false)] this string value)
    {
        return string.IsNullOrWhiteSpace(value);
    }

    [DebuggerStepThrough]
    public static bool IsNotNullOrWhiteSpace([NotNullWhen(returnValue: true)] this string value)
    {
        return !string.IsNullOrWhiteSpace(value);
    }
    public static string ToHash_SHA256(string text)
    {
        // Hashes the UTF-8 bytes; removing "-" and lowercasing give lowercase hex without
        // separators.
        return ToHex(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
    }

    public static string ToHash_SHA256(string text, byte[] password)
    {
        // Same format as above, but keyed HMAC-SHA256 with password as the key.
        return ToHex(new HMACSHA256(password).ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
    }

    /// <summary>
    /// Given some text, get text surrounded by prefix and suffix
    /// </summary>
    /// <param name="text"></param>
    /// <param name="prefix"></param>
    /// <param name="suffix"></param>
    /// <returns></returns>
    public static string BetweenString(this string text, string prefix, string suffix)
    {
        // Returns "" when either marker is missing anywhere in the text.
        if (!text.Contains(prefix) || !text.Contains(suffix))
        {
            return "";
        }

        int prefixIndex = text.IndexOf(prefix, StringComparison.Ordinal);
        if (prefixIndex == -1)
        {
            return "";
        }
        int innerIndex = prefixIndex + prefix.Length;
        // The suffix is searched only after the prefix, so "<a>x</a>" with "<a>" and "</a>" gives
        // indexes 0 and 4 and returns "x"; a suffix that appears only before the prefix gives "".
        int suffixIndex = text.IndexOf(suffix, innerIndex, StringComparison.Ordinal);

        if (suffixIndex == -1)
        {
            return "";
        }

        return text.Substring(prefixIndex + prefix.Length, suffixIndex - prefixIndex - prefix.Length);
    }
    public static string Truncate(this string text, int maxLength, string suffixIfTruncated)
    {
        // The suffix is added only when the text was cut, so the result can exceed maxLength:
        // "abcdef", 4, "..." gives "abcd...".
        return xLeft(text, maxLength) + ((text?.Length > maxLength) ? suffixIfTruncated : "");
    }

    /// <summary>
    /// Cache filled on the first call to XMLEscapeChars and reused afterwards.
    /// </summary>
    private static solvodexDictionary xmlEscapeChars;

    private static solvodexDictionary XMLEscapeChars()
    {
        try
        {
            return xmlEscapeChars ?? (xmlEscapeChars = new solvodexDictionary
            {
                { "&", "&amp;" },
                { ">", "&gt;" },
                { "<", "&lt;" },
                { "'", "&apos;" },
                { "\"", "&quot;" }
            });
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException_LogOnly(ex, "XMLEscapeChars");
        }
    }

    public static string XmlEscapeDecode(string value)
    {
        try
        {
            // Each character is replaced with its entity. "&" has to be handled before the others,
            // or the "&" inside "&gt;" would be encoded a second time. The result therefore
            // depends on the order in which the dictionary yields its pairs.
            XMLEscapeChars().ToList().ForEach(pair => value = value.Replace(pair.Key, pair.Value));
            return value;
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException_LogOnly(ex, "XmlEscapeDecode");
        }
    }

    public static string XmlEscape(string value)
    {
        try
        {
            // Each character is replaced with its entity, in the order the dictionary yields its pairs.
            XMLEscapeChars().ToList().ForEach(pair => value = value.Replace(pair.Key, pair.Value));
            return value;
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException_LogOnly(ex, "XmlEscape");
        }
    }
    public static string ToString_XSD(System.Enum value)
    {
        string returnValue = value.ToString();
        if (returnValue.ToLower().StartsWith("item", StringComparison.OrdinalIgnoreCase))
        {
            // Starting at 1-based position 5 drops the four letters of the prefix, so "Item10"
            // gives "10".
            returnValue = xMid(returnValue, 5);
        }
        return returnValue;
    }

    public static T ToEnumItem<T>(this string name)
    {
        try
        {
            // Matching ignores case; an unknown name throws, and that error is logged and thrown
            // again. A numeric string such as "7" parses even when 7 is not a defined member.
            return (T)Enum.Parse(typeof(T), name, true);
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException(ex, "ToEnumItem");
        }
    }

    public static object xEnumParse(this Type type, string name)
    {
        // Only the generic overload takes a single parameter, so this closes xEnumParse<T> over
        // type and invokes it statically; callers that hold only a runtime Type get the same
        // fallback rules, with the result boxed.
        return typeof(solvodexExtensions).GetMethod(nameof(xEnumParse), new Type[] { xCore.TypeCache.String.Type })
                .MakeGenericMethod(type).Invoke(null, new object[] { name });
    }

    public static T xEnumParse<T>(this string name) where T : struct, IConvertible
    {
        try
        {
            T returnValue = default(T);
            // Fallback order: a case-insensitive TryParse, then the value from an
            // xEnumValueIfNotFound attribute on T, then ToEnumItem, which throws.
            if (TryToEnumItem(name, out returnValue))
                return returnValue;

            // Passing false reads only attributes declared on T itself.
            var vsValueDefault = typeof(T).GetCustomAttributes(xEnumValueIfNotFound.CachedType, false);
            if (vsValueDefault.Count() > 0)
                return Conversions.ToGenericParameter<T>(((xEnumValueIfNotFound)vsValueDefault.First()).Value);

            //If we have not found it through the custom attribute, we will get an exception
            return ToEnumItem<T>(name);
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException(ex, "xEnumParse");
        }
    }
    public static bool TryToEnumItem<T>(this string name, out T enumItem) where T : struct, IConvertible //since 4.8
    {
        try
        {
            // Case-insensitive; an unknown name returns false instead of throwing.
            return Enum.TryParse(name, true, out enumItem);
        }
        catch (Exception ex)
        {
            throw xCore.modLogger.Logger.LogException(ex, "TryToEnumItem");
        }
    }

    public static string NumericString(Enum enumValue)
    {
        // The "D" format gives the underlying integer, so a member whose value is 3 returns "3".
        return enumValue.ToString("D");
    }

    public static T GetAttribute<T>(System.Enum value) where T : Attribute
    {
        // GetField returns null for a value that names no single member, such as a combined flag
        // or an undefined number, and this line then throws NullReferenceException.
        return (T)((MemberInfo)value.GetType().GetField(value.ToString())).GetCustomAttribute(typeof(T));
    }

    public static string Description(System.Enum value)
    {
        var attribute = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(xCore.TypeCache.DescriptionAttribute.Type, false);
        // Falls back to the member name when the member has no DescriptionAttribute.
        return attribute is object && attribute.Length > 0 ? attribute[0].Description : value.ToString();
    }


    public static byte[] ToByteArray(IEnumerable<char> hexData)
    {
        // Two hex digits form each byte, high digit first: "0aFF" gives 0x0A and 0xFF, and an odd
        // count throws before any parsing.
        int numberChars = hexData.Count();

        if (numberChars % 2 == 1)
            throw new InvalidOperationException("Hex data cannot have an odd number of digits");

        byte[] bytes = new byte[(numberChars >> 1) - 1 + 1];
        // j holds the pending high digit, and -1 means none is waiting.
        int i = 0, j = -1;

        foreach (char ch in hexData)
        {
            if (j < 0)
            {
                // Convert.ToByte throws OverflowException for a character above 255 before
                // GetByteValue sees it.
                j = GetByteValue(Convert.ToByte(ch));
            }
            else
            {
                // Combines the two digits: "F" and "F" give 15 * 16 + 15 = 255.
                bytes[i] = Convert.ToByte((j << 4) + GetByteValue(Convert.ToByte(ch)));
                i += 1;
                j = -1;
            }
        }

        return bytes;
    }

    private static int GetByteValue(byte c)
    {
        // Maps '0'-'9' (48-57) by subtracting 48, 'A'-'F' (65-70) by subtracting 55 and 'a'-'f'
        // (97-102) by subtracting 87, so 'B' and 'b' both give 11. Any other character is
        // rejected below; for example 'G' gives 71 - 55 = 16.
        int value = c - (c < 58 ? 48 : (c < 97 ? 55 : 87));

        // The range check alone would let ':' through as 58 - 55 = 3 and '@' through as 9, so
        // codes 58–64 are rejected explicitly.
        if (value > 15 || value < 0 || (c > 57 && c < 65))
            throw new ArgumentOutOfRangeException(string.Format("Character '{0}' is not a valid Hex value.", c));
        return value;
    }

    public static int Count_Safe(DataView data)
    {
        // A null view counts as 0 rows.
        if (data is null)
            return 0;

        return data.Count;
    }

    public static solvodexDictionary ToDictionary(DataView source, string keyColumnName, string valueColumnName)
    {
        solvodexDictionary returnDic = new solvodexDictionary();

        foreach (DataRowView dr in source)
        {
            // Each cell passes through solvodexCore.Nz with "" as the fallback before it is added.
            returnDic.Add(solvodexCore.Nz(dr[keyColumnName], ""),
                          solvodexCore.Nz(dr[valueColumnName], ""));
        }
        return returnDic;
    }

    public static Dictionary<int, decimal> ToDictionary_IntDec(DataRow[] source, string keyColumnName, string valueColumnName)
    {
        var returnDic = new Dictionary<int, decimal>();

        foreach (DataRow dr in source)
        {
            // Dictionary.Add throws ArgumentException when two rows produce the same int key.
            returnDic.Add(solvodexCore.NzInt(dr[keyColumnName], 0),
                          solvodexCore.NzDec(dr[valueColumnName], (decimal)0));
        }
        return returnDic;
    }

    public static T FirstOrDefault<T>(IEnumerable enumerable)
    {
        T returnValue;

        var enumerator = enumerable.GetEnumerator();

        // Only the first element is read and converted with Conversions.ToGenericParameter; an
        // empty sequence gives default(T).
        if (enumerator.MoveNext())
        {
            returnValue = Conversions.ToGenericParameter<T>(enumerator.Current);
        }
        else
        {
            returnValue = default(T);
        }

        return returnValue;
    }

    /// <summary>
    /// Given a source list of types, does the list contain the itemType (or an object that inherits the itemType and isAssignableFrom)
    /// </summary>
    /// <param name="sourceList"></param>
    /// <param name="itemType"></param>
    /// <returns></returns>
    /// <remarks>
    /// One day, .NET expressions will allow us to do this in Linq: https://github.com/dotnet/runtime/issues/1064
    /// </remarks>
    public static bool ContainsType(IEnumerable<Type> sourceList, Type itemType)
    {
        // A null or empty list, or a null itemType, returns false.
        if ((sourceList == null) || sourceList.Any() == false)
            return false;

        if (itemType is null)
            return false;

        foreach (Type item in sourceList)
        {
            // IsAssignableFrom makes a match on the same type or any subtype: typeof(Exception)
            // matches a listed ArgumentNullException, but not the other way round.
            if (itemType.IsAssignableFrom(item))
                return true;
        }
        return false;
    }

    public static int Count_Safe<T>(IEnumerable<T> source)
    {
        // A null source counts as 0; otherwise Count() may enumerate the whole sequence.
        if (source is null)
            return 0;

        return source.Count();
    }

    public static string ToXML(DataTable data, bool includeSchema)
    {
        if (IsNullOrEmpty(data.TableName))
        {
            // DataTable.WriteXml throws when the table has no name, so a missing name is set on
            // the caller's table itself.
            data.TableName = "Table";
        }

        MemoryStream memoryStream = new MemoryStream();
        data.WriteXml(memoryStream, includeSchema ? XmlWriteMode.WriteSchema : XmlWriteMode.IgnoreSchema);
        // The stream has to be rewound, or ReadToEnd would start at the end and return "".
        memoryStream.Position = 0L;

        return new StreamReader(memoryStream).ReadToEnd();
    }
    public static DataTable FromXML(DataTable data, string xml)
    {
        // DataTable.ReadXml needs a schema, either inline in xml (ToXML with includeSchema true)
        // or already defined on data; the same table instance is returned.
        data.ReadXml(new StringReader(xml));

        return data;
    }
}
