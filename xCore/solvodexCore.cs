/*
 * Shared static helpers used across the program, grouped around a null-tolerant conversion core.
 * The Nz family turns null, DBNull and empty values into defaults, and most number, date, boolean,
 * formatting and HTML helpers build on it. Other groups cover payment cards (BIN tables,
 * card-length checks, masking, STX/ETX/LRC framing), hosting detection that decides which clock
 * NowLambda uses, and CSV, XML and HTML conversion, task timeouts and ID generation. Process-wide
 * state lives in static fields: SetDataEnvironment and SetRuntimePlatform fill DataEnvironment and
 * CurrentRuntimePlatform, and several environment lookups are cached on first read, so startup
 * code should set these before anything reads them.
 */
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.Tokens;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json.Linq;
using NLog.Config;
using NLog.Targets;
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using xCore;
using static xCore.modLogger;
using static xCore.solvodexCore;
namespace xCore;

[StandardModule]
public static class solvodexCore {
    /// <summary>
    /// Patterns for DateTime.ToString. The _FileSafe variants replace the ':' and space separators
    /// with '-' and '_' so the text can be used in a file name.
    /// </summary>
    public const string FormatDate24hr = "yyyy-MM-dd HH:mm:ss";
    public const string FormatDate24hr_FileSafe = "yyyy-MM-dd_HH-mm-ss";
    public const string FormatDate12hr = "yyyy-MM-dd hh:mm:ss tt";
    public const string FormatDate24hr_MS = "yyyy-MM-dd HH:mm:ss.fff";
    public const string FormatDate24hr_MS_FileSafe = "yyyy-MM-dd_HH-mm-ss.fff";
    public const string FormatDate24hr_μS = "yyyy-MM-dd HH:mm:ss.ffffff";
    public const string FormatDate24hr_μS_FileSafe = "yyyy-MM-dd_HH-mm-ss.ffffff";
    public const string FormatDateOnly_FileSafe = "yyyy-MM-dd";
    public const string FormatDateNoSlashes = "MMddyyyy";
    public const string FormatTimeOnly = "HH:mm:ss";
    public const string FormatDateTimeNice_US = "MM/dd/yyyy h:mm tt";
    public const string FormatDateTimeUserFriendly_US = "M/d/yyyy h:mm tt";
    public const string FormatDateTimeDefault = "M/d/yyyy h:mm:ss tt";
    public const string FormatDateUserFriendly = "M/d/yyyy";
    public const string FormatDecimalWithComma = "#,##0.00";
    /// <summary>
    /// CR is a CRLF pair, not a lone carriage return. F expands {CR} to it, and NormalizeCrLf and
    /// HTMLEncode both use it as the canonical line break.
    /// </summary>
    public const string CR = "\r\n";
    public const string BR = "<br />";
    public const string NIS = "₪";
    public const string USD = "$";
    public const string CAD = "$";
    public const string GBP = "£";
    public const string EUR = "€";
    public const string Shekel = "₪";
    public const string Dollars = "$";
    public const int SecondsInHour = 3600;
    public const int SecondsInDay = 86400;
    /// <summary>
    /// Seconds_Week is 7 × SecondsInDay (7 × 86400 = 604800).
    /// </summary>
    public const int Seconds_Week = 604800;
    public static readonly TimeSpan Seconds3 = TimeSpan.FromSeconds(3.0);
    public static readonly TimeSpan Seconds15 = TimeSpan.FromSeconds(15.0);
    /// <summary>
    /// The same 100 ms limit in two forms, for callers whose regex API takes either an int or a
    /// TimeSpan.
    /// </summary>
    public const int DefaultRegexMatchTimeoutMilliseconds = 100;
    public static readonly TimeSpan DefaultRegexMatchTimeoutTimeSpan = TimeSpan.FromMilliseconds(100.0);
    public static string ApplicationTitle = "";
    public static bool IsWebsite = false;
    /// <summary>
    /// Whole-string match of 9 to 12 digits: "123456789" passes, while "12345678" or
    /// "1234567890123" fail.
    /// </summary>
    public static Regex RefnumRegex = new("^\\d{9,12}$");
    public const bool IsDevEnvironment = false;
    /// <summary>
    /// DataEnvironment is filled by SetDataEnvironment; it stays Unknown (0) until that call
    /// succeeds.
    /// </summary>
    public static EnumDataEnvironment DataEnvironment;
    private static string? _DataEnvironmentLower;
    /// <summary>
    /// The lowercase text is cached on first read, so if SetDataEnvironment runs after that read
    /// the cached value keeps the old name. For example, PRD gives "prd".
    /// </summary>
    public static string DataEnvironmentLower => _DataEnvironmentLower ??= DataEnvironment.ToString().ToLower();
    public static ApplicationInfo MyApplicationInfo = new();
    /// <summary>
    /// SetRuntimePlatform writes this field directly through its out argument; nothing else in the
    /// module writes it.
    /// </summary>
    private static RuntimePlatform _CurrentRuntimePlatform;
    public static RuntimePlatform CurrentRuntimePlatform => _CurrentRuntimePlatform;

    /// <summary>
    /// The message embeds the enum name, e.g. "Environment (TST) is not supported".
    /// </summary>
    public class EnvironmentNotSupportedException(EnumDataEnvironment enviroment) : Exception($"Environment ({enviroment}) is not supported");

    /// <summary>
    /// Parses the text into EnumDataEnvironment with TryToEnumItem and throws InvalidValueException
    /// when it can't. Any exception is logged and rethrown with "throw;", which keeps the stack
    /// trace, and the finally block logs Exit on both paths.
    /// </summary>
    public static void SetDataEnvironment(string environment) {
        try {
            Logger.Log("Enter", "SetDataEnvironment");
            if (!solvodexExtensions.TryToEnumItem<EnumDataEnvironment>(environment, out DataEnvironment)) {
                throw new InvalidValueException("Invalid Data Environment");
            }
            Logger.Log($"DataEnvironment: {DataEnvironment}", "SetDataEnvironment");
        } catch (Exception e) {
            ProjectData.SetProjectError(e); Exception ex = e;
            Logger.LogException_LogOnly(ex, "SetDataEnvironment");
            throw;
        } finally {
            Logger.Log("Exit", "SetDataEnvironment");
        }
    }

    /// <summary>
    /// Same pattern as SetDataEnvironment, but for RuntimePlatform. An unparseable name throws
    /// InvalidValueException after it is logged.
    /// </summary>
    public static void SetRuntimePlatform(string platform) {
        try {
            Logger.Log("Enter", "SetRuntimePlatform");
            if (!solvodexExtensions.TryToEnumItem<RuntimePlatform>(platform, out _CurrentRuntimePlatform)) {
                throw new InvalidValueException("Invalid Runtime Platform");
            }

            Logger.Log($"RuntimePlatform: {CurrentRuntimePlatform}", "SetRuntimePlatform");
        } catch (Exception e) {
            ProjectData.SetProjectError(e); Exception ex = e;
            Logger.LogException_LogOnly(ex, "SetRuntimePlatform");
            throw;
        } finally {
            Logger.Log("Exit", "SetRuntimePlatform");
        }
    }

    /// <summary>
    /// Unknown is 0, so it is also the default value of DataEnvironment before any
    /// SetDataEnvironment call.
    /// </summary>
    public enum EnumDataEnvironment {
        Unknown = 0,
        DEV = 1,
        PRD = 2,
        TST = 3,
        CAB = 4,
    }

    /// <summary>
    /// Expands {CR} and {TAB} case-insensitively before formatting, so "a{cr}{0}".F("x") becomes
    /// "a\r\nx". With no args, string.Format is skipped and literal braces survive. With args, any
    /// stray brace makes string.Format throw FormatException.
    /// </summary>
    public static string F(this string format, params object?[] args) {
        string formatedString = format;
        formatedString = format.Replace("{CR}", CR, StringComparison.CurrentCultureIgnoreCase);
        formatedString = formatedString.Replace("{TAB}", "\t", StringComparison.CurrentCultureIgnoreCase);
        formatedString = args.Count() == 0 ? formatedString : string.Format(formatedString, args);
        return formatedString;
    }

    /// <summary>
    /// Because of [Conditional("DEBUG")], calls to it are dropped from callers built without DEBUG,
    /// and the body is empty in any build.
    /// </summary>
    [Conditional("DEBUG")]
    public static void WriteF(string format, params object?[] args) {
    }

    [Conditional("DEBUG")]
    public static void PrintF(string format, params object?[] args) {
    }

    /// <summary>
    /// Counts matches case-insensitively (CompareMethod.Text). Each search restarts one character
    /// after the previous hit, so overlapping matches count: "aaa" with "aa" gives 2.
    /// </summary>
    public static int InStrCount(string text, string item) {
        int result = 0;
        int instr = 0;
        do {
            instr = Strings.InStr(instr + 1, text, item, CompareMethod.Text);
            if (instr == 0) {
                break;
            }

            result++;
        } while (true);
        return result;
    }

    /// <summary>
    /// Uses ordinal, case-sensitive Contains and stops at the first hit. An empty string among the
    /// candidates always matches.
    /// </summary>
    public static bool ContainsStrings(string text, params string[] strings) {
        foreach (var item in strings) {
            if (text.Contains(item)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Wraps the value only when Nz gives non-empty text: ("(", 5, ")") gives "(5)", while null,
    /// DBNull or "" give "".
    /// </summary>
    public static string IIfNotNull(string prefix, object? value, string suffix = "") {
        var result = Nz(value);
        if (result != "") {
            result = prefix + result + suffix;
        }
        return result;
    }

    /// <summary>
    /// Only a value whose text is exactly "0" is suppressed. Nz turns null into "", which is not
    /// "0", so a null value returns prefix + suffix. "0.00" is not "0", so it is wrapped too.
    /// </summary>
    public static string IIfNotZero(string prefix, object? value, string suffix = "") {
        var result = Nz(value);
        if (result != "0") {
            result = prefix + result + suffix;
        } else {
            result = "";
        }
        return result;
    }

    /// <summary>
    /// These overloads read the named column and apply the object overload below. A column missing
    /// from the row throws from the indexer.
    /// </summary>
    public static string Nz(this DataRowView value, string field, string nullValue = "") =>
        Nz(value[field], nullValue);
    public static string Nz(this DataRow value, string field, string nullValue = "") =>
        Nz(value[field], nullValue);
    /// <summary>
    /// Null, DBNull and zero-length strings all map to nullValue; any other value is returned as
    /// its ToString() text. Whitespace-only strings are returned as they are.
    /// </summary>
    public static string Nz(this object? value, string nullValue = "") {
        if (value == null) {
            return nullValue;
        }
        var type = value.GetType();
        if (type == TypeCache.String.Type) {
            if ((value?.ToString())!.Length == 0) {
                return nullValue;
            }
            return Conversions.ToString(value);
        }
        if (type == TypeCache.DBNull.Type) {
            return nullValue;
        }
        return value.ToString()!;
    }

    /// <summary>
    /// The reverse of Nz for strings: null and "" both become null, and any other text is returned
    /// unchanged.
    /// </summary>
    public static string? Zn(string value) =>
        value.IsNullOrEmpty() ? null : value;

    public static DateTime NzDate(this DataRowView value, string field, DateTime nullValue = default) =>
        NzDate(value[field], nullValue);
    /// <summary>
    /// Null, the zero-date texts in skipDates and DateTime.MinValue all map to nullValue. Anything
    /// else goes through Conversions.ToDate, which throws on text it cannot parse.
    /// </summary>
    public static DateTime NzDate(this object value, DateTime nullValue = default) {
        // The set is rebuilt on every call. Its entries are compared against Nz's text of the
        // value, so they cover database zero dates in both ISO and US renderings.
        var skipDates = new HashSet<string> {
            "",
            "0000-00-00 00:00:00",
            "0000-00-00",
            "0/0/0000 12:00:00 AM",
            "0/0/0000"
        };
        if (value == null) {
            return nullValue;
        }
        var svalue = Nz(value, "");
        if (svalue.In(skipDates)) {
            return nullValue;
        }

        // The type is matched by name so no MySQL assembly has to be referenced. Its string form,
        // already computed, is what gets converted.
        if (value.GetType().Name.Equals("MySqlDateTime", StringComparison.OrdinalIgnoreCase)) {
            value = svalue;
        }

        var result = Conversions.ToDate(value);
        return DateTime.Compare(result, DateTime.MinValue) == 0 ? nullValue : result;
    }

    /// <summary>
    /// Returns null rather than "" for a date that IsEmpty() reports as empty, so callers can tell
    /// "no date" apart from formatted text.
    /// </summary>
    public static string? FormatDate(DateTime value, string format) =>
        value.IsEmpty() ? null : value.ToString(format);

    /// <summary>
    /// The epoch is an Unspecified-kind DateTime and subtraction ignores Kind, so the input is
    /// measured as if it were in the same zone as the epoch. One hour after it gives 3600, and
    /// fractional seconds round to the nearest whole.
    /// </summary>
    public static long UnixEpochSeconds(DateTime value) {
        return checked((long)Math.Round((value - new DateTime(1970, 1, 1)).TotalSeconds));
    }

    public static long UnixEpochMilliseconds(DateTime value) {
        return checked((long)Math.Round((value - new DateTime(1970, 1, 1)).TotalMilliseconds));
    }

    /// <summary>
    /// Inverse of UnixEpochSeconds: 3600 gives 01:00:00 on the epoch day, with Kind Unspecified.
    /// </summary>
    public static DateTime EpochToDate(long value) {
        return new DateTime(1970, 1, 1).AddSeconds(value);
    }

    /// <summary>
    /// NzInt, NzShort, NzLng and NzDec share one path. NzValidateNumber turns null, DBNull and ""
    /// into nullValue's text and rejects malformed input, and VB Conversions then parses the text.
    /// A result out of range for the target type throws from Conversions.
    /// </summary>
    public static int NzInt(this object? value, int nullValue = 0) {
        return Conversions.ToInteger(NzValidateNumber(value, nullValue.ToString()));
    }

    public static short NzShort(this object? value, short nullValue = 0) {
        return Conversions.ToShort(NzValidateNumber(value, nullValue.ToString()));
    }

    public static long NzLng(this object? value, long nullValue = 0L) {
        return Conversions.ToLong(NzValidateNumber(value, nullValue.ToString()));
    }

    public static decimal NzDec(this object? value, decimal nullValue = 0m) {
        return Conversions.ToDecimal(NzValidateNumber(value, nullValue.ToString()));
    }

    /// <summary>
    /// Defaults to banker's rounding: 2.345 to 2 decimals gives 2.34 with ToEven and 2.35 with
    /// AwayFromZero.
    /// </summary>
    public static decimal NzDec_Round(object? value, int decimals, decimal nullValue = 0m, MidpointRounding midpointRounding = MidpointRounding.ToEven) {
        return Math.Round(solvodexCore.NzDec(value, nullValue), decimals, midpointRounding);
    }

    /// <summary>
    /// Scales by 10^decimals, built as "1" padded with zeros, then takes the ceiling and scales
    /// back. With 2 decimals the factor is 100: 1.231 → 123.1 → 124 → 1.24, and -1.231 → -123.1 →
    /// -123 → -1.23. Ten or more decimals makes the factor exceed int range, and
    /// Conversions.ToInteger throws.
    /// </summary>
    public static decimal NzDec_RoundUp(object? value, int decimals, decimal nullValue = 0m) {
        decimal number = solvodexCore.NzDec(value, nullValue);
        number *= Conversions.ToInteger("1".PadRight(checked(1 + decimals), '0'));
        number = Math.Ceiling(number) / (decimal)Conversions.ToInteger("1".PadRight(checked(1 + decimals), '0'));
        return number;
    }

    /// <summary>
    /// Mirror of NzDec_RoundUp using Floor: with 2 decimals 1.239 → 123.9 → 123 → 1.23, and -1.231
    /// → -124 → -1.24. The same int limit on the factor applies.
    /// </summary>
    public static decimal NzDec_RoundDown(object? value, int decimals, decimal nullValue = 0m) {
        decimal number = solvodexCore.NzDec(value, nullValue);
        number *= Conversions.ToInteger("1".PadRight(checked(1 + decimals), '0'));
        number = Math.Floor(number) / Conversions.ToInteger("1".PadRight(checked(1 + decimals), '0'));
        return number;
    }

    /// <summary>
    /// Returns the trimmed Nz text for the numeric converters. Text containing a comma must match
    /// one of the thousands-separator patterns, checked after an optional leading '-' is removed:
    /// "1,234.56" passes and "12,34" throws. Text starting with a letter throws. Other text is
    /// returned as it is for Conversions to judge.
    /// </summary>
    private static string NzValidateNumber(object? value, string nullValue = "") {
        // The three patterns are constructed, and with RegexOptions.Compiled compiled, on every
        // call.
        Regex regex1 = new("^[0-9]+([,]\\d{3})*\\.\\d{2}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        Regex regex2 = new("^(\\$?\\d{1,3}((,?\\d{3})*)?(\\.\\d\\d?)?|\\(\\$?\\d{1,3}((,?\\d{3})*)?(\\.\\d\\d?)?\\))$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        Regex regex3 = new("^[A-Za-z]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        string str = solvodexCore.Nz(value, nullValue).Trim();
        if (str.Contains(","))
        {
            string input = str;
            if (input.StartsWith('-'))
                input = Strings.Mid(input, 2);
            if (!regex1.IsMatch(input) && !regex2.IsMatch(input))
                throw new InvalidValueException("Invalid Value");
        }
        if (regex3.IsMatch(str))
            throw new InvalidValueException($"{value} is not a valid integer");
        return str;
    }

    public static bool NzBool(this DataRowView value, string field, bool yesTrue = false) =>
        NzBool(value[field], yesTrue);
    /// <summary>
    /// A real Boolean is returned as is. Otherwise the lowercased Nz text "1" or "true" gives true,
    /// "yes" gives convertYesToTrue, and everything else, including null, DBNull and "no", gives
    /// false.
    /// </summary>
    public static bool NzBool(this object? value, bool convertYesToTrue = false) {
        if (value == null) {
            return false;
        }
        // The type is detected by comparing its full name text rather than with an is-check. The
        // comparison ignores case.
        if (Operators.CompareString(value.GetType().ToString(), "System.Boolean", TextCompare: true) == 0) {
            return Conversions.ToBoolean(value);
        }
        string str = solvodexCore.Nz(value).ToLower();
        if (Operators.CompareString(str, "1", TextCompare: true) == 0 || Operators.CompareString(str, "true", TextCompare: true) == 0) {
            return true;
        } else if (Operators.CompareString(str, "yes", TextCompare: true) == 0) {
            return convertYesToTrue;
        } else {
            return false;
        }
    }
    /// <summary>
    /// Unlike NzBool, null and DBNull give null here, so "no value" stays distinct from false. All
    /// other values follow NzBool's rules.
    /// </summary>
    public static bool? NzBoolNullable(object? value, bool convertYesToTrue = false) {
        if (value == null || value == DBNull.Value) {
            return null;
        }
        return solvodexCore.NzBool(value, convertYesToTrue)!;
    }

    /// <summary>
    /// NotSet is 0, so a default EnumBoolean reads as NotSet, and NzBool maps NotSet to false.
    /// </summary>
    public enum EnumBoolean {
        NotSet = 0,
        True = 1,
        False = 2
    }

    /// <summary>
    /// Works through the member name: True.ToString() is "True", which NzBool lowercases to "true",
    /// and False gives "false" and so false.
    /// </summary>
    public static bool NzBool(this EnumBoolean value) =>
        (value == EnumBoolean.NotSet) ? false : solvodexCore.NzBool(value.ToString());

    /// <summary>
    /// Yes is 0, so a default-initialised EnumYesNo reads as Yes.
    /// </summary>
    public enum EnumYesNo {
        Yes = 0,
        No = 1
    }

    /// <summary>
    /// Besides real enums, a type counts as an enum when its full name starts with "solvodex." and
    /// contains "+enum", which matches nested types named that way.
    /// </summary>
    public static bool IsEnum(Type inputType) {
        if (inputType.BaseType == TypeCache.Enum.Type) {
            return true;
        } else {
            var name = inputType.ToString();
            return name.StartsWith("solvodex.", StringComparison.OrdinalIgnoreCase) && name.Contains("+enum", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Covers the built-in integer and floating types only. Char, Boolean and Nullable&lt;T&gt; are
    /// not included (a nullable int reports TypeCode.Object), so they return false.
    /// </summary>
    public static bool IsNumericType(Type theType) {
        switch (Type.GetTypeCode(theType)) {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
            case TypeCode.Decimal:
            case TypeCode.Double:
            case TypeCode.Single:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Checks one character at a time against the ASCII digits, so "-1", "1.5", " 1" and "" are all
    /// false. Unlike \d, other Unicode digits are rejected.
    /// </summary>
    public static bool IsNumeric_0to9(this string number) {
        if (number.IsNullOrEmpty()) {
            return false;
        }

        int length = Strings.Len(number);
        for (int i = 1; i <= length; i++) {
            string @string = Strings.Mid(number, i, 1);
            if (!@string.In("0", "1", "2", "3", "4", "5", "6", "7", "8", "9")) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True as soon as any ASCII digit appears: "ab3" is true, and "" or null are false.
    /// </summary>
    public static bool ContainsNumeric_0to9(string number) {
        if (number.IsNullOrEmpty()) {
            return false;
        }

        int length = Strings.Len(number);
        for (int i = 1; i <= length; i++) {
            string @string = Strings.Mid(number, i, 1);
            if (@string.In("0", "1", "2", "3", "4", "5", "6", "7", "8", "9")) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ASCII letters, digits and underscore only, with at least one character, so "" fails and so
    /// does anything containing a space.
    /// </summary>
    public static bool IsAlphaNumeric(string text) {
        return Regex.Match(text, "^[a-zA-Z0-9_]+$", RegexOptions.Singleline).Success;
    }

    /// <summary>
    /// Allows the code range 0x21 to 0xA0 plus the plain space. Tabs and line breaks fail, and
    /// because of the '*' quantifier an empty string passes.
    /// </summary>
    public static bool IsAlphaNumericSpecialChar(string text) {
        return Regex.Match(text, "^[\\x21-\\xA0 ]*$", RegexOptions.Singleline).Success;
    }

    /// <summary>
    /// The match includes the terminating character: "ab\r\ncd" gives "ab\r". Text with no '\r' or
    /// '\n' gives "".
    /// </summary>
    public static string GetFirstLine(string text) {
        return Regex.Match(text, "^(.*?)[\\r\\n]").Value;
    }

    /// <summary>
    /// All breaks are first reduced to '\n'. A single pass then collapses "\n\n" pairs, and the
    /// result is rebuilt with CRLF: "a\r\n\r\nb" gives "a\r\nb", so one blank line between lines is
    /// removed.
    /// </summary>
    public static string NormalizeCrLf(string text) {
        return text.Replace(solvodexCore.CR, "\n").Replace("\r", "\n").Replace("\n\n", "\n").Replace("\n", solvodexCore.CR);
    }

    /// <summary>
    /// Treats the input as a count of hundredths: "1234" gives "12.34" and "" gives "0.00", because
    /// NzDec's default is 0.
    /// </summary>
    public static string FormatAmount(string amount) {
        return (solvodexCore.NzDec(amount) / 100m).ToString("0.00");
    }

    /// <summary>
    /// ToTitleCase can capitalise the letter after a digit ("21St"), and the four ordinal
    /// replacements lower it back ("21st"). Thanks to IgnoreCase, "21ST" also becomes "21st".
    /// ToTitleCase leaves all-uppercase words unchanged.
    /// </summary>
    public static string ProperCase(string text) {
        Regex regex_St = new("(?<Number>\\d)St", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        Regex regex_Nd = new("(?<Number>\\d)Nd", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        Regex regex_Rd = new("(?<Number>\\d)Rd", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        Regex regex_Th = new("(?<Number>\\d)Th", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        if (text.IsNullOrEmpty()) {
            return "";
        }

        text = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(text);
        text = regex_St.Replace(text, "${Number}st");
        text = regex_Nd.Replace(text, "${Number}nd");
        text = regex_Rd.Replace(text, "${Number}rd");
        text = regex_Th.Replace(text, "${Number}th");
        return text;
    }

    /// <summary>
    /// MaskSensitiveData uses this to turn the middle digits of a card number into 'x'. Only ASCII
    /// 0-9 are replaced.
    /// </summary>
    public static string Replace0to9(string input, string replacement) {
        Regex regNumbers = new("[0-9]", RegexOptions.Compiled);
        return regNumbers.Replace(input, replacement);
    }

    /// <summary>
    /// Items are grouped by index / size: 7 items with size 3 give chunks of 3, 3 and 1. The
    /// argument checks run at call time because this is not an iterator method, but the grouping
    /// itself is deferred until enumeration.
    /// </summary>
    public static IEnumerable<IEnumerable<T>> ChunkData<T>(IEnumerable<T> source, int size) {
        _ = source ?? throw new ArgumentNullException(nameof(source));
        _ = size > 0 ? 1 : throw new ArgumentOutOfRangeException(paramName: nameof(size));
        return source.Select((T item, int index) => new {
            item,
            index
        }).GroupBy(x => x.index / size, x => x.item, (g, g2) => g2);
    }

    /// <summary>
    /// Rebuilds the XML through an indenting writer, copying only elements, text, processing
    /// instructions, declarations, comments and end tags. Attributes, CDATA and other node kinds
    /// are not written.
    /// </summary>
    public static string XMLToReadableString(string xml, bool parseDtd = false) {
        var rtn = new StringBuilder();
        var xmlReaderSettings = new System.Xml.XmlReaderSettings() {
            DtdProcessing = System.Xml.DtdProcessing.Parse
        };
        // A null settings argument means reader defaults, which reject a DTD, so input with a
        // DOCTYPE parses only when parseDtd is true.
        using (var xmlReader = System.Xml.XmlReader.Create(new StringReader(xml), parseDtd ? xmlReaderSettings : null)) {
            var xmlWriterSettings = new System.Xml.XmlWriterSettings {
                Indent = true
            };
            using var xmlWriter = System.Xml.XmlWriter.Create(rtn, xmlWriterSettings);
            while (xmlReader.Read()) {
                switch (xmlReader.NodeType) {
                    case System.Xml.XmlNodeType.Element:
                        xmlWriter.WriteStartElement(xmlReader.Name);
                        break;

                    case System.Xml.XmlNodeType.Text:
                        xmlWriter.WriteString(xmlReader.Value);
                        break;

                    case System.Xml.XmlNodeType.ProcessingInstruction:
                    case System.Xml.XmlNodeType.XmlDeclaration:
                        xmlWriter.WriteProcessingInstruction(xmlReader.Name, xmlReader.Value);
                        break;

                    case System.Xml.XmlNodeType.Comment:
                        xmlWriter.WriteComment(xmlReader.Value);
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        xmlWriter.WriteFullEndElement();
                        break;
                }
            }
        }
        // The StringBuilder is read after the using blocks close, so the writer has been disposed
        // and has flushed everything into it.
        return rtn.ToString();
    }

    /// <summary>
    /// Gives back the original text unchanged when XML parsing or rewriting throws, after logging
    /// the exception.
    /// </summary>
    public static string TryXMLToReadableString(string xml) {
        try {
            return solvodexCore.XMLToReadableString(xml);
        } catch (Exception ex) {
            Logger.LogException_LogOnly(ex, "TryXMLToReadableString");
            return xml;
        }
    }

    /// <summary>
    /// Null and empty entries are skipped: ("-", "a", "", "b") gives "a-b".
    /// </summary>
    public static string JoinDelimiter(string delimiter, params string[] values) {
        return values.Where((string x) => x.IsNotNullOrEmpty()).ToJoin(delimiter);
    }

    /// <summary>
    /// Numbers are never skipped: ("-", 1, 0, 2) gives "1-0-2".
    /// </summary>
    public static string JoinDelimiter(string delimiter, params int[] values) {
        List<string> Items = [];
        foreach (var item in values) {
            Items.Add(solvodexCore.Nz(item));
        }
        return Items.ToArray().ToJoin(delimiter);
    }

    /// <summary>
    /// Keyed by a six-character card prefix, with the card lengths allowed for that prefix as the
    /// value; a prefix may list more than one length.
    /// </summary>
    private static readonly Dictionary<string, int[]> Bin_EBT = new() {
        { "987654", [16] },
        { "507695", [16] },
        { "507680", [16] },
        { "610093", [16] },
        { "507706", [16] },
        { "507719", [16] },
        { "507696", [16] },
        { "507699", [16] },
        { "507681", [16] },
        { "600890", [18] },
        { "507707", [16] },
        { "507713", [16] },
        { "508139", [16] },
        { "508148", [16] },
        { "507698", [16] },
        { "627485", [19] },
        { "507692", [16] },
        { "601453", [16] },
        { "507704", [16] },
        { "601413", [16] },
        { "507709", [16] },
        { "504476", [16] },
        { "600875", [18] },
        { "600528", [16] },
        { "507703", [16, 19] },
        { "507711", [16] },
        { "610423", [16] },
        { "507683", [16] },
        { "507718", [16] },
        { "507714", [16] },
        { "508161", [16] },
        { "508132", [16] },
        { "507716", [16] },
        { "610434", [16] },
        { "586616", [16] },
        { "507715", [16] },
        { "507701", [16] },
        { "600486", [19] },
        { "507700", [16] },
        { "508147", [16] },
        { "507693", [16] },
        { "600760", [19] },
        { "507682", [16] },
        { "610470", [16] },
        { "507702", [16] },
        { "610098", [19] },
        { "601036", [16] },
        { "622044", [16] },
        { "507721", [16] },
        { "507705", [16] },
        { "507710", [16] },
        { "507708", [16] },
        { "507720", [16] },
        { "800003", [16] },
        { "505349", [16] }
    };

    /// <summary>
    /// Same layout as Bin_EBT. Key 507711 appears in both tables.
    /// </summary>
    private static readonly Dictionary<string, int[]> BinEwic = new() {
        { "610348", [16] },
        { "610350", [16] },
        { "610385", [16] },
        { "610392", [16] },
        { "610780", [16] },
        { "610730", [16] },
        { "610296", [16] },
        { "610851", [16] },
        { "610320", [16] },
        { "610188", [16] },
        { "507678", [16] }
        , { "610263", [16] }
        , { "606370", [16] }
        , { "589026", [16] }
        , { "507711", [16] }
        , { "585992", [16] }
        , { "507663", [16] }
        , { "608694", [16] }
        , { "560636", [16] }
        , { "610381", [16] }
        , { "610408", [16] }
        , { "605856", [16] }
        , { "610723", [16] }
        , { "610287", [16] }
        , { "605860", [16] }
        , { "277744", [16] }
        , { "277780", [16] }
        , { "280532", [16] }
        , { "611792", [19] }
    };

    /// <summary>
    /// IsWorldPayEbtTestBin returns false, so Bin_EBT alone decides the result.
    /// </summary>
    public static bool IsEbtBin(string bin) {
        return Bin_EBT.ContainsKey(bin) || IsWorldPayEbtTestBin(bin);
    }

    public static bool IsEwicBin(string bin) {
        return BinEwic.ContainsKey(bin);
    }

    /// <summary>
    /// The EBT table is consulted first, so a prefix present in both tables uses its EBT lengths. A
    /// prefix found in neither table throws InvalidValueException after logging, rather than
    /// returning false.
    /// </summary>
    public static bool IsValidEbtEwicCardLength(string bin, int length) {
        try {
            if (Bin_EBT.ContainsKey(bin)) {
                return length.In(Bin_EBT[bin]);
            }
            if (BinEwic.ContainsKey(bin)) {
                return length.In(BinEwic[bin]);
            }
            if (IsWorldPayEbtTestBin(bin)) {
                return length.In(16);
            }
            throw new InvalidValueException("Invalid Bin (L)");
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex); Exception ex2 = ex;
            Logger.LogException_LogOnly(ex2, "IsValidEbtEwicCardLength");
            throw;
        }
    }

    /// <summary>
    /// True when the prefix is in either table.
    /// </summary>
    public static bool IsEbtOrEwicBin(this string bin) {
        return solvodexCore.IsEbtBin(bin) || solvodexCore.IsEwicBin(bin);
    }

    /// <summary>
    /// EBT keys come first, then EWIC keys, each in the order the dictionary enumerates them.
    /// </summary>
    public static List<string> ListEbtAndEwicBins() {
        List<string> bins = [];
        bins.Add(Bin_EBT.Keys.ToList());
        bins.Add(BinEwic.Keys.ToList());
        return bins;
    }

    private static bool IsWorldPayEbtTestBin(string bin) {
        return false;
    }

    /// <summary>
    /// Builds the trace with file info and returns the first frame that has a file name, which is
    /// typically the deepest frame with symbols. If none has one it falls back to frame 0, and it
    /// returns null when the trace has no frames.
    /// </summary>
    public static StackFrame GetCurrentStackFrame(Exception ex) {
        StackTrace stackTrace = new(ex, fNeedFileInfo: true);
        int frameCount = checked(stackTrace.FrameCount - 0);
        for (int i = 0; i <= frameCount; i++) {
            StackFrame frame = stackTrace.GetFrame(i);
            if (frame != null && frame.GetFileName() != null) {
                return frame;
            }
        }

        return stackTrace.FrameCount > 0 ? stackTrace.GetFrame(0) : null;
    }

    /// <summary>
    /// Produces "file Line n: " followed by the exception text, with a "&lt;br/&gt;" inserted
    /// before each " at" so the stack trace breaks into lines in HTML. The prefix is dropped when
    /// no frame has a file. If building the prefix throws, the fallback appends that second
    /// exception's text.
    /// </summary>
    public static string GetExceptionInfo(Exception ex) {
        string result;
        try {
            StackFrame currentStackFrame = solvodexCore.GetCurrentStackFrame(ex);
            string text = "";
            if (currentStackFrame != null) {
                text = string.Concat(currentStackFrame.GetFileName(), " Line ", solvodexCore.Nz(currentStackFrame.GetFileLineNumber()));
            }

            result = solvodexCore.IIfNotNull("", text, ": ") + Strings.Replace(ex.ToString(), " at", "<br/> at", 1, -1, CompareMethod.Text);
        } catch (Exception ex2) {
            ProjectData.SetProjectError(ex2);
            Exception ex3 = ex2;
            result = Strings.Replace(ex.ToString(), " at", "<br/> at", 1, -1, CompareMethod.Text) + " Unable to provide additional exception info: " + Strings.Replace(ex3.ToString(), " at", "<br/> at", 1, -1, CompareMethod.Text);
            ProjectData.ClearProjectError();
        }

        return result;
    }

    /// <summary>
    /// Frame 1 is the method that called get_MethodName, and its name is what comes back.
    /// </summary>
    public static string get_MethodName([CallerMemberName] string? callerMemberName = null) =>
        new StackTrace().GetFrame(1)!.GetMethod()!.Name;

    /// <summary>
    /// Frame 2 is one level further up, so this yields the caller of the method that reads the
    /// property.
    /// </summary>
    public static string MethodName_Caller => new StackTrace().GetFrame(2)!.GetMethod()!.Name;

    /// <summary>
    /// Five "Label: value" lines, each ending in CRLF. F receives no args, so braces in the values
    /// are left untouched.
    /// </summary>
    public static string AppInfo() {
        return F($"Application: {ApplicationProductName()}{CR}") + F($"Version: {ApplicationVersion()}{CR}") + F($"Path: {ApplicationDirectoryPath()}{CR}") + F($"ComputerName: {ComputerName()}{CR}") + F($"UserName: {Username()}{CR}");
    }

    public static string RemoveHTMLEncoding(string text) {
        return System.Net.WebUtility.HtmlDecode(text);
    }

    public static string HTMLEncode(string text) {
        // Line breaks become "</br>" and spaces become &nbsp;, so the output is meant for HTML
        // display, not round-tripping.
        return System.Net.WebUtility.HtmlEncode(NormalizeCrLf(text)).Replace(CR, "</br>").Replace(" ", "&nbsp;");
    }

    /// <summary>
    /// Decodes the whole Base64 text first, so invalid input throws before any file is touched.
    /// With overwrite false, FileMode.CreateNew throws when the file already exists. Failures throw
    /// the exception returned by Logger.LogException_LogOnly.
    /// </summary>
    public static void Base64ToFile(string base64, string fileName, bool overwrite = true) {
        try {
            Logger.Log("Enter", "Base64ToFile");
            byte[] toWrite = Convert.FromBase64String(base64);
            using FileStream fileStream = new(fileName, overwrite ? FileMode.Create : FileMode.CreateNew);
            fileStream.Write(toWrite, 0, toWrite.Length);
            fileStream.Close();
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception e = ex;
            throw Logger.LogException_LogOnly(e, "Base64ToFile");
        } finally {
            Logger.Log("Exit", "Base64ToFile");
        }
    }

    /// <summary>
    /// Frames the payload as STX (2), payload, ETX (3), LRC. The LRC is an XOR over the payload and
    /// the ETX, excluding the STX. Example: {0x41} becomes {2, 0x41, 3, 0x42}, since 0x41 ^ 3 =
    /// 0x42. An empty array is returned unframed.
    /// </summary>
    public static byte[] STX_ETX_LRC(byte[] data) {
        int count = checked(data.GetUpperBound(0) + 1);
        if (count == 0) {
            return data;
        }

        byte[]? dataxp = new byte[checked(count - 1 + 3 + 1)];
        dataxp[0] = 2;
        int lastIndex = checked(count - 1);
        for (int i = 0; i <= lastIndex; i++) {
            dataxp[checked(i + 1)] = data[i];
        }

        dataxp[checked(count + 1)] = 3;
        // With both offsets at 1, LRC covers index 1 through count + 1, which is the payload plus
        // the ETX, and leaves out the STX and the LRC slot itself.
        dataxp[checked(count + 2)] = solvodexCore.LRC(dataxp, 1, 1);
        return dataxp;
    }

    /// <summary>
    /// Same framing as STX_ETX_LRC but closes with ETB (23). IsSTX_ETX_LRC therefore rejects these
    /// frames, because it expects a 3 in the second-to-last position.
    /// </summary>
    public static byte[] STX_ETB_LRC(byte[] data) {
        int count = checked(data.GetUpperBound(0) + 1);
        if (count == 0) {
            return data;
        }

        byte[]? dataxp = new byte[checked(count - 1 + 3 + 1)];
        dataxp[0] = 2;
        int lastIndex = checked(count - 1);
        for (int i = 0; i <= lastIndex; i++) {
            dataxp[checked(i + 1)] = data[i];
        }

        dataxp[checked(count + 1)] = 23;
        dataxp[checked(count + 2)] = solvodexCore.LRC(dataxp, 1, 1);
        return dataxp;
    }

    /// <summary>
    /// A valid frame needs at least 4 bytes, STX first, ETX second-to-last, and a last byte equal
    /// to the XOR of everything between STX and that byte. This is exactly what STX_ETX_LRC
    /// produces.
    /// </summary>
    public static bool IsSTX_ETX_LRC(byte[] data) {
        if (data.Length < 4) {
            return false;
        } else if (data[0] != 2) {
            return false;
        } else if (data[checked(data.Length - 2)] != 3) {
            return false;
        } else if (data[checked(data.Length - 1)] != solvodexCore.LRC(data)) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Keeps the bytes between the STX and the ETX, so a frame of n bytes yields n - 3: {2, 0x41,
    /// 3, 0x42} gives {0x41}. Invalid framing throws before anything is copied.
    /// </summary>
    public static byte[] RemoveSTX_ETX_LRC(byte[] data) {
        if (!solvodexCore.IsSTX_ETX_LRC(data)) {
            throw new Exception("Invalid Data Framing");
        }
        int count = checked(data.GetUpperBound(0) + 1);
        byte[]? dataxp = new byte[checked(count - 4 + 1)];
        int lastIndex = checked(count - 4);
        for (int i = 0; i <= lastIndex; i++) {
            dataxp[i] = data[checked(i + 1)];
        }

        return dataxp;
    }

    /// <summary>
    /// XORs data[leftOffset] through data[upperBound - rightOffset]. When that range is empty the
    /// result is 0.
    /// </summary>
    public static byte LRC(byte[] data, int leftOffset = 1, int rightOffset = 1) {
        byte result = 0;
        int lastIndex = checked(data.GetUpperBound(0) - rightOffset);
        for (int i = leftOffset; i <= lastIndex; i++) {
            result = (byte)(result ^ data[i]);
        }
        return result;
    }

    /// <summary>
    /// Encodes as ASCII before hashing, so non-ASCII characters become '?' and different texts can
    /// hash the same.
    /// </summary>
    public static string MD5(string text) => solvodexCore.MD5(System.Text.Encoding.ASCII.GetBytes(text));
    /// <summary>
    /// Returns the 16-byte digest as 32 uppercase hex characters.
    /// </summary>
    public static string MD5(byte[] data) {
        byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(data);
        StringBuilder sb = new(hash.Length);
        int lastIndex = checked(hash.Length - 1);
        for (int i = 0; i <= lastIndex; i++) {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Same digest as SHA256Raw, returned as hex text with the whitespace that ToHex puts in
    /// removed by RemoveHexWhitespace.
    /// </summary>
    public static string SHA256(byte[] data) {
        using SHA256 hashMethod = System.Security.Cryptography.SHA256.Create();
        byte[] hash = hashMethod.ComputeHash(data);
        return hash.ToHex().RemoveHexWhitespace();
    }

    public static byte[] SHA256Raw(byte[] data) {
        using SHA256 hashMethod = System.Security.Cryptography.SHA256.Create();
        return hashMethod.ComputeHash(data);
    }

    /// <summary>
    /// Masks numbers that look like valid cards, and unless basicOnly is set also masks values
    /// after known CVV markers. Returns "" for null. A 16-digit "4111111111111111" becomes
    /// "411111xxxxxx1111".
    /// </summary>
    public static string MaskSensitiveData(string text, bool basicOnly = false) {
        // Matches runs of 13 to 19 digits, each digit optionally followed by a space or hyphen, so
        // "4111 1111 1111 1111" is caught as a single candidate.
        Regex regEBT_EWIC = new("([0-9]|[0-9] |[0-9]-){13,19}", RegexOptions.Compiled);
        if (text == null) {
            return "";
        }

        MatchCollection matchCollection = regEBT_EWIC.Matches(text);
        foreach (Match item in matchCollection) {
            string value = item.Value.Replace(" ", "").Replace("-", "");
            // Only all-digit candidates that pass the Luhn check are treated as cards, which keeps
            // most other long numbers unmasked.
            if (solvodexCore.IsNumeric_0to9(value) && solvodexValidate.CreditCard.LuhnCheck(value)) {
                // Looks for 16 or more digits or spaces within 50 characters after the card text.
                // Any 16+ digit run found there, other than the card number itself, is fully
                // replaced with 'x'.
                MatchCollection matchCollection2 = Regex.Matches(text, item.Value + ".{1,50}[0-9 ]{16,99}");
                foreach (Match trailingMatch in matchCollection2) {
                    MatchCollection matchCollection3 = Regex.Matches(trailingMatch.Value.Replace(value, ""), "[0-9]{16,99}");
                    foreach (Match digitRun in matchCollection3) {
                        text = text.Replace(digitRun.Value, new string('x', digitRun.Value.Length));
                    }
                }

                // Keeps the first 6 and last 4 digits and masks the rest. Text.Replace changes
                // every occurrence of the matched text, separators included, into the
                // separator-free masked form.
                text = text.Replace(item.Value, Strings.Left(value, 6) + Replace0to9(Strings.Mid(value, 7, checked(value.Length - 6 - 4)), "x") + Strings.Right(value, 4));
            }
        }

        // Each marker becomes a case-insensitive lookbehind, and the 3 or 4 digits after it are
        // replaced digit by digit: "cvv=123" becomes "cvv=xxx".
        if (!basicOnly) {
            List<string> jsonValues = ["cvv \\= N'", "cv=", "cvv=", "cvv\":\"", "cv\":\"", "\"xData\":\""];
            foreach (string jsonValue in jsonValues) {
                string Regex_CVV = "(?i)(?<=" + jsonValue + ")\\d{3,4}";
                text = Regex.Replace(text, Regex_CVV, m => Regex.Replace(m.Value, "\\d", "x"));
            }
        }

        return text;
    }

    /// <summary>
    /// showFirstDigit keeps 1 leading character. showBin keeps 6 instead, but only for values of 13
    /// or more characters. The tail kept is 4 characters, or 6 with showLastSix, and the masking
    /// itself is done by xMask.MaskString.
    /// </summary>
    public static string MaskedCCorAccountNumber(string ccOrAccount, bool showFirstDigit, bool showBin = false, bool showLastSix = false) {
        if (ccOrAccount.IsNullOrEmpty()) {
            return "";
        }

        int startLength = 0;
        if (showFirstDigit) {
            startLength = 1;
        }

        if (showBin && ccOrAccount.Length >= 13) {
            startLength = 6;
        }

        int endLeagth = 4;
        if (showLastSix) {
            endLeagth = 6;
        }

        return xMask.MaskString(ccOrAccount, startLength, endLeagth);
    }

    /// <summary>
    /// Holds the 1-based positions and lengths used by MaskedCCorAccountNumber_Old.
    /// </summary>
    public struct MaskedGiftCard {
        public int StartLength;
        public int MaskStart;
        public int MaskEnd;
        public int EndLength;
    }

    [Obsolete]
    public static string MaskedCCorAccountNumber_Old(string ccOrAccount, bool showFirstDigit, bool showBin = false, bool showLastSix = false) {
        if (ccOrAccount.IsNullOrEmpty()) {
            return "";
        }

        MaskedGiftCard mgc = new();
        if (ccOrAccount.Length < 13) {
            showBin = false;
        }
        if (showFirstDigit) {
            mgc.StartLength = 1;
        }

        if (showBin) {
            mgc.StartLength = 6;
        }

        if (solvodexCore.NzInt(mgc.StartLength, 0) == 0) {
            mgc.StartLength = 0;
        }

        if (showLastSix) {
            mgc.EndLength = 6;
        }

        if (solvodexCore.NzInt(mgc.EndLength, 0) == 0) {
            mgc.EndLength = 4;
        }

        // With showBin on a 16-character value: StartLength 6 and EndLength 4 give MaskStart 7 and
        // MaskEnd 10, so the output is the first 6 characters, 16 - 10 = 6 characters masked by
        // the \w replacement, and the last 4.
        mgc.MaskStart = checked(mgc.StartLength + 1);
        mgc.MaskEnd = checked(mgc.StartLength + mgc.EndLength);
        if (mgc.StartLength == 0) {
            mgc.MaskEnd++;
        }

        if (ccOrAccount.Length > checked(mgc.MaskEnd - 1)) {
            return Strings.Mid(ccOrAccount, 1, mgc.StartLength) + Regex.Replace(Strings.Mid(ccOrAccount, mgc.MaskStart, checked(ccOrAccount.Length - mgc.MaskEnd)), "\\w", "x") + Strings.Right(ccOrAccount, mgc.EndLength);
        } else if (ccOrAccount.Length > 4) {
            return Regex.Replace(Strings.Mid(ccOrAccount, mgc.MaskStart, checked(ccOrAccount.Length - mgc.MaskEnd)), "\\w", "x") + Strings.Right(ccOrAccount, mgc.EndLength);
        } else {
            return Strings.Right(ccOrAccount, mgc.EndLength);
        }
    }

    /// <summary>
    /// These three read MyApplicationInfo, so they reflect whatever it holds at call time.
    /// </summary>
    public static string ApplicationVersion() {
        return MyApplicationInfo.Version.ToString();
    }

    public static string ApplicationDirectoryPath() {
        return MyApplicationInfo.DirectoryPath;
    }

    public static string ApplicationProductName() {
        return MyApplicationInfo.ProductName;
    }

    /// <summary>
    /// Builds a path under the machine-wide application data folder. An empty filename yields the
    /// folder path itself.
    /// </summary>
    public static string ProgramDataPath(string folder, string filename = "") {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), folder, filename);
    }

    /// <summary>
    /// Builds a path under the roaming per-user application data folder. With addClientName and a
    /// non-empty filename, the CLIENTNAME value and a '.' are put in front of the filename; when
    /// CLIENTNAME is unset, nothing is added.
    /// </summary>
    public static string UserDataPath(string folder, string filename = "", bool addClientName = false) {
        string clientString = "";
        if (addClientName && Operators.CompareString(filename, "", TextCompare: false) != 0) {
            clientString = solvodexCore.IIfNotNull("", ClientName(), ".");
        }

        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder, clientString + filename);
    }

    /// <summary>
    /// Returns the CLIENTNAME environment variable, which is null when unset. Lookup errors are
    /// logged and give "".
    /// </summary>
    public static string ClientName() {
        string result;
        try {
            result = Environment.GetEnvironmentVariable("CLIENTNAME");
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception e = ex;
            Logger.LogException_LogOnly(e, "ClientName");
            result = "";
            ProjectData.ClearProjectError();
        }
        return result;
    }

    public static string ProcessArchitecture() =>
        RuntimeInformation.ProcessArchitecture.ToString();

    private static string? _ComputerName;
    /// <summary>
    /// Cached on first call. Inside Lambda the function name is appended after ':', and a name set
    /// after the first call is never picked up.
    /// </summary>
    public static string ComputerName() =>
        _ComputerName ??= Environment.MachineName + solvodexCore.IIfNotNull(":", LambdaFunctionName());

    public static string Username() =>
        solvodexExtensions.ToJoin(new string[] { Environment.UserDomainName, Environment.UserName }, "\\");

    /// <summary>
    /// Text after the first backslash. With no backslash, InStr gives 0 and the whole string is
    /// returned.
    /// </summary>
    public static string Username_WithoutDomain() {
        string username = Username();
        return Strings.Mid(username, checked(Strings.InStr(username, "\\") + 1));
    }

    /// <summary>
    /// Text before the first backslash of Username().
    /// </summary>
    public static string UsernameDomain() {
        string username = Username();
        return Strings.Mid(username, 1, checked(Strings.InStr(username, "\\") - 1));
    }

    /// <summary>
    /// Each hosting probe below reads the environment once and caches the answer for the rest of
    /// the process.
    /// </summary>
    private static string? _LambdaFunctionName;
    private static bool? _IsLambdaInstance;
    private static bool? _IsGithubActions;
    private static bool? _IsFargateInstance;
    public static string LambdaFunctionName() =>
        _LambdaFunctionName ??= Nz(Environment.GetEnvironmentVariable("AWS_LAMBDA_FUNCTION_NAME"));
    /// <summary>
    /// Lambda is detected by the memory-size variable being present at all, whatever its value.
    /// </summary>
    public static bool IsLambdaInstance => _IsLambdaInstance ??=
        Environment.GetEnvironmentVariables().Contains("AWS_LAMBDA_FUNCTION_MEMORY_SIZE");
    public static bool IsGithubActions => _IsGithubActions ??=
        string.Equals(Environment.GetEnvironmentVariable("GITHUB_ACTIONS"), "true", StringComparison.OrdinalIgnoreCase);
    public static bool IsFargateInstance => _IsFargateInstance ??=
        string.Equals(Environment.GetEnvironmentVariable("AWS_EXECUTION_ENV"), "AWS_ECS_FARGATE", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Returns exactly length digits, because Next(length, length) always returns length. Each
    /// digit is chosen with RandomNumberGenerator.
    /// </summary>
    public static string RandomNumber(int length) {
        string valid = "0123456789";
        Thread.Sleep(20);
        Random rnd = new();
        StringBuilder str = new();
        int count = rnd.Next(length, length);
        for (var j = 1; j <= count; j++) {
            int index = RandomNumberGenerator.GetInt32(valid.Length);
            str.Append(valid.Substring(index, 1));
        }

        return str.ToString();
    }

    /// <summary>
    /// Draws each character with RandomNumberGenerator from letters and digits, plus the listed
    /// symbols when specialCharacters is true. The result is exactly length characters long.
    /// </summary>
    public static string RandomString(int length, bool specialCharacters = true) {
        string valid = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        if (specialCharacters) {
            valid += ";[]!@#$%&*()-_/*?<>\\~";
        }
        Thread.Sleep(20);
        Random rnd = new();
        StringBuilder str = new();
        int count = rnd.Next(length, length);
        for (var j = 1; j <= count; j++) {
            int index = RandomNumberGenerator.GetInt32(valid.Length);
            str.Append(valid.Substring(index, 1));
        }

        return str.ToString();
    }

    /// <summary>
    /// On Fargate, Lambda and GitHub Actions the host clock is not assumed to be Eastern, so
    /// Eastern time is computed from UTC. Elsewhere the local clock is used.
    /// </summary>
    public static DateTime NowLambda() =>
        IsFargateInstance || IsLambdaInstance || IsGithubActions ? NowEastern() : DateTime.Now;

    public static DateTime TodayLambda() => NowLambda().Date;

    /// <summary>
    /// Both convert from UTC; ConvertTimeFromUtc throws if given a DateTime whose Kind is Local.
    /// </summary>
    public static DateTime NowEastern() => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, EasternTimeZone());
    public static DateTime UtcToEastern(DateTime utcDate) => TimeZoneInfo.ConvertTimeFromUtc(utcDate, EasternTimeZone());

    /// <summary>
    /// Tries the Windows zone ID first and falls back to the IANA ID when the host doesn't know it,
    /// so Windows and Linux both resolve. Any other failure is logged and rethrown.
    /// </summary>
    public static TimeZoneInfo EasternTimeZone() {
        TimeZoneInfo timeZone;
        try {
            timeZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
        } catch (TimeZoneNotFoundException ex) {
            {
                ProjectData.SetProjectError(ex);
                TimeZoneNotFoundException timeZoneNotFoundException = ex;
                timeZone = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
                ProjectData.ClearProjectError();
            }
        } catch (Exception ex) {
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                Logger.LogException(ex2, "EasternTimeZone");
                throw;
            }
        }

        return timeZone;
    }

    /// <summary>
    /// Without an argument the offset is for the current UTC instant. It is -5 or -4 hours
    /// depending on daylight saving time.
    /// </summary>
    public static TimeSpan GetEasternUtcOffset(DateTime? forDate = default) {
        DateTime date = forDate ?? DateTime.UtcNow;
        return EasternTimeZone().GetUtcOffset(date);
    }

    /// <summary>
    /// Throws Exception_Info rather than OperationCanceledException, so callers catching
    /// cancellation must catch that type.
    /// </summary>
    public static void xThrowIfCancellationRequested(CancellationToken token) {
        if (token.IsCancellationRequested) {
            throw new Exception_Info("Cancellation Requested");
        }
    }

    /// <summary>
    /// Each overload wraps the action in a not-yet-started Task bound to a new token, then hands it
    /// to the Task-based overload. The action must watch the token itself to stop on timeout.
    /// </summary>
    public static void InvokeTimeout(Action<CancellationToken> A, int timeout) {
        CancellationTokenSource source = new();
        CancellationToken token = source.Token;
        InvokeTimeout(new Task(() => A(token), token), timeout, source);
    }

    public static void InvokeTimeout<T>(Action<T, CancellationToken> A, T param, int timeout) {
        CancellationTokenSource source = new();
        CancellationToken token = source.Token;
        InvokeTimeout(new Task(() => A(param, token), token), timeout, source);
    }

    public static void InvokeTimeout<T1, T2>(Action<T1, T2, CancellationToken> A, T1 param1, T2 param2, int timeout) {
        CancellationTokenSource source = new();
        CancellationToken token = source.Token;
        InvokeTimeout(new Task(() => A(param1, param2, token), token), timeout, source);
    }

    public static void InvokeTimeout<T1, T2, T3>(Action<T1, T2, T3, CancellationToken> A, T1 param1, T2 param2, T3 param3, int timeout) {
        CancellationTokenSource source = new();
        CancellationToken token = source.Token;
        InvokeTimeout(new Task(() => A(param1, param2, param3, token), token), timeout, source);
    }

    /// <summary>
    /// Starts the task and waits up to timeout milliseconds. If the task is still running, the
    /// source is cancelled and Exception_Info is thrown, but cancellation only signals and does not
    /// stop the code. An exception from the action surfaces from Wait as an AggregateException.
    /// Every failure is rethrown as whatever Logger.LogException_LogOnly returns.
    /// </summary>
    public static void InvokeTimeout(Task T, int timeout, CancellationTokenSource cts) {
        try {
            Logger.Log("Enter", "InvokeTimeout");
            T.Start();
            T.Wait(timeout);
            if (!T.IsCompleted) {
                cts.Cancel();
                throw new Exception_Info($"Operation timed out (I{timeout})");
            }
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception ex2 = ex;
            throw Logger.LogException_LogOnly(ex2, "InvokeTimeout");
        } finally {
            Logger.Log("Exit", "InvokeTimeout");
        }
    }

    /// <summary>
    /// Reads the whole file into a table whose first line names the string columns, splitting on
    /// every comma with no quote handling. Single quotes are removed, ", " is collapsed to ",", and
    /// NormalizeCrLf drops blank lines. An empty file gives a table with no columns.
    /// </summary>
    public static DataTable CSVToDataTable(string FullFilePath, bool RemoveFirstLine, bool AppendExtraFieldsToLast) {
        var fileTable = File.ReadAllText(FullFilePath);
        string csvText;
        DataTable dataTable = new("DT1");
        if (fileTable.IsNullOrEmpty())
            return dataTable;
        // Strips one leading CRLF so that the header line is the first line.
        if (fileTable.Substring(0, 2) == CR)
            fileTable = fileTable.Substring(2);
        fileTable = NormalizeCrLf(fileTable);
        // With RemoveFirstLine, the file's second line becomes the header. A file with no line
        // break then yields "" and so an empty table.
        csvText = RemoveFirstLine ? (fileTable.IndexOf(CR, StringComparison.OrdinalIgnoreCase) < 0 ? "" : fileTable.Substring(fileTable.IndexOf(CR, StringComparison.OrdinalIgnoreCase) + 2)) : fileTable;
        int sliceStart = 0;
        int sliceLength = 70000;
        string slice = "";
        StringBuilder sb = new();
        // Cleans the text in 70000-character slices and rejoins them. A ", " pair split across two
        // slices is left uncollapsed.
        do {
            if (csvText.Length - sliceStart < sliceLength)
                sliceLength = csvText.Length - sliceStart;
            slice = csvText.Substring(sliceStart, sliceLength);
            sliceStart += sliceLength;
            slice = slice.Replace("'", "");
            slice = slice.Replace(", ", ",");
            sb.Append(slice);
        }
        while (sliceStart < csvText.Length);
        csvText = sb.ToString();
        using (StreamReader reader = new(new MemoryStream(Encoding.UTF8.GetBytes(csvText)))) {
            int index = 0;
            while (!reader.EndOfStream) {
                var columns = reader.ReadLine()?.Split(Conversions.ToCharArrayRankOne(","));
                index++;
                if (index == 1) {
                    foreach (var column in columns!) {
                        dataTable.Columns.Add(column, TypeCache.String.Type);
                    }
                } else {
                    // Extra fields are folded right to left into the last column, joined with ",
                    // ". With 3 columns, "a,b,c,d,e" becomes "a", "b", "c, d, e". Without this
                    // flag, a row with more fields than columns makes Rows.Add throw.
                    if (AppendExtraFieldsToLast) {
                        if (columns!.Length > dataTable.Columns.Count) {
                            for (int i = columns.Length - 1; i >= dataTable.Columns.Count; i--) {
                                columns[i - 1] = columns[i - 1] + ", " + columns[i];
                                columns[i] = "";
                            }
                            var rowValues = new string[dataTable.Columns.Count];
                            for (int ii = 0; ii <= dataTable.Columns.Count - 1; ii++) {
                                rowValues[ii] = columns![ii];
                            }

                            dataTable.Rows.Add(rowValues);
                        } else {
                            dataTable.Rows.Add(columns);
                        }
                    } else {
                        dataTable.Rows.Add(columns);
                    }
                }
            }
        }
        return dataTable;
    }

    /// <summary>
    /// Writes the first line of the input at the top of every output file and puts numberOfLines
    /// data lines in each, naming the files 1.txt, 2.txt and so on in outputPath. The output
    /// directory is created if missing.
    /// </summary>
    public static void SplitFile(string inputFile, int numberOfLines, string outputPath) {
        try {
            Logger.Log("Enter", "SplitFile");
            string headerLine;
            using (StreamReader reader = new(inputFile)) {
                headerLine = reader.ReadLine();
                StringBuilder sb = new();
                sb.AppendLine(headerLine);
                if (!Directory.Exists(outputPath))
                    Directory.CreateDirectory(outputPath);
                int fileCounter = 1;
                int linesCount = 0;
                while (!reader.EndOfStream) {
                    string currentLine = reader.ReadLine();
                    sb.AppendLine(currentLine);
                    linesCount++;
                    if (linesCount == numberOfLines) {
                        File.WriteAllText(Path.Combine(outputPath, $"{fileCounter}.txt"), sb.ToString());
                        fileCounter++;
                        linesCount = 0;
                        sb.Clear();
                        sb.AppendLine(headerLine);
                    }
                }
                // The last buffer is always written. When the data lines divide evenly, the final
                // file holds only the header: 10 lines with numberOfLines 5 give two full files
                // and a header-only 3.txt.
                File.WriteAllText(Path.Combine(outputPath, $"{fileCounter}.txt"), sb.ToString());
            }
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception ex2 = ex;
            Logger.LogException_LogOnly(ex2, "SplitFile");
            throw;
        } finally {
            Logger.Log("Exit", "SplitFile");
        }
    }

    /// <summary>
    /// Tenths of a second since midnight on the NowLambda clock, padded to 6 digits, followed by
    /// the last digit of the managed thread ID. At 01:00:00.0 on thread 17 this gives "036000" +
    /// "7" = "0360007".
    /// </summary>
    public static string GetDailyUniqueID() {
        string tenthsSinceMidnight = ((NowLambda() - TodayLambda()).TotalSeconds * 10d).ToString("000000");
        string randomNumber = Thread.CurrentThread.ManagedThreadId.ToString().xRight(1);
        return tenthsSinceMidnight + randomNumber;
    }

    /// <summary>
    /// Asks the service for an ID and keeps its rightmost Length characters. Text that doesn't
    /// parse as a long throws at once. A zero is retried once, and a second zero throws. The value
    /// is left-padded back to Length: with Length 6, "ABC000123" gives 123 and then "000123".
    /// </summary>
    public static async Task<string> GetServiceUniqueIDAsync(string Service, int Length, string URL) {
        try {
            Logger.Log("Enter", "GetServiceUniqueIDAsync");
            int attempts = 1;
            while (true) {
                var uniqueIDFull = await solvodexCore.GetServiceUniqueIDAsync(Service, URL).ConfigureAwait(false);
                Logger.Log($"Result: {uniqueIDFull}", "GetServiceUniqueIDAsync");
                if (!long.TryParse(uniqueIDFull.xRight(Length), out long uniqueID)) {
                    throw new Exception("Unable to obtain ID (1)");
                }
                Logger.Log("ID: " + Conversions.ToString(uniqueID), "GetServiceUniqueIDAsync");
                if (uniqueID != 0L) {
                    return uniqueID.ToString().PadLeft(Length, '0');
                }

                attempts++;
                if (attempts > 2) {
                    throw new Exception("Unable to obtain ID (2)");
                }
            }
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception e = ex;
            e = Logger.LogException_LogOnly(e, "GetServiceUniqueIDAsync");
            throw e;
        } finally {
            Logger.Log("Exit", "GetServiceUniqueIDAsync");
        }
    }

    /// <summary>
    /// Posts {"Service": Service} as JSON with a text/plain content type and returns the raw
    /// response text.
    /// </summary>
    private static async Task<string> GetServiceUniqueIDAsync(string Service, string URL) {
        try {
            Logger.Log("Enter", "GetServiceUniqueIDAsync");
            return await xWeb.UploadStringAsync(URL, new solvodexDictionary("Service", Service).ToJSON(), "text/plain", 60000, false).ConfigureAwait(false);
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception e = ex;
            e = Logger.LogException_LogOnly(e, "GetServiceUniqueIDAsync");
            throw e;
        } finally {
            Logger.Log("Exit", "GetServiceUniqueIDAsync");
        }
    }

    /// <summary>
    /// Counts exact char matches, so case differences count as different characters.
    /// </summary>
    public static int CountCharacter(string value, char ch) {
        return value.Count(c => c == ch);
    }

    /// <summary>
    /// An empty value counts as missing. The log records only whether the variable is set, never
    /// its value.
    /// </summary>
    public static string GetEnvironmentVariable_Required(string variableName) {
        try {
            string value = Environment.GetEnvironmentVariable(variableName);
            Logger.Log($"{variableName}: {(value.IsNullOrEmpty() ? "(not set)" : "(set)")}", "GetEnvironmentVariable_Required");
            if (value.IsNullOrEmpty()) {
                throw new MissingRequiredValueException($"Required: {variableName}");
            }
            return value;
        } catch (Exception ex) {
            ProjectData.SetProjectError(ex);
            Exception e = ex;
            e = Logger.LogException_LogOnly(e, "GetEnvironmentVariable_Required");
            throw e;
        }
    }

    /// <summary>
    /// Gray-theme wrappers pass a fixed set of style arguments to DataViewToHTML: silver 3px
    /// border, gray title row, silver column-name row and padding 5.
    /// </summary>
    public static string GetSummaryTableHtml_GrayTheme(DataTable DT, string TableHeaderText = "Summary", string[] MoneyFields = null!, string[] ColumnList = null!, bool ShowColumnList = false, string TableWidth = "") {
        return solvodexCore.GetSummaryTableHtml_GrayTheme(DT.DefaultView, TableHeaderText, MoneyFields, ColumnList, ShowColumnList, TableWidth);
    }

    public static string GetSummaryTableHtml_GrayTheme(DataView DV, string TableHeaderText = "Summary", string[] MoneyFields = null!, string[] ColumnList = null!, bool ShowColumnList = false, string TableWidth = "") {
        return DataViewToHTML(DV, ColumnList, ShowColumnList, MoneyFields, TableWidth, "", "", TableHeaderText, "solid 3px Silver", AlignTable: "left", TableHeaderColor: "Gray", FirstRowColor: "Silver", IncludeColumnNames: true, CellPadding: "5");
    }

    public static string GetTableHtml_GrayTheme(DataTable DT, string[] MoneyFields = null!) {
        return solvodexCore.GetTableHtml_GrayTheme(DT.DefaultView, MoneyFields);
    }

    public static string GetTableHtml_GrayTheme(DataView DV, string[] MoneyFields = null!) {
        return DataViewToHTML(DV, null!, false, MoneyFields, "", "", "", "", "solid 3px Silver", AlignTable: "left", TableHeaderColor: "Gray", FirstRowColor: "Silver", IncludeColumnNames: true, CellPadding: "5");
    }

    /// <summary>
    /// Forwards to DataViewToHTML using the table's DefaultView, so that view's current sort and
    /// filter apply.
    /// </summary>
    public static string DataTableToHTML(DataTable DT, string[] ColumnList = null!, bool ShowColumnList = false, string[] MoneyFields = null!, string TableWidth = "", string FontFamily = "", string FontColor = "", string TableHeaderText = "", string BorderStyle = "", string AlignTable = "Left", string TableHeaderColor = "", string FirstRowColor = "", string AdditionalTableStyles = "", string AdditionalTableFormatting = "", bool IncludeColumnNames = true, string FontSize = "", string CellPadding = "5", bool FirstColumnBold = false, bool FirstColumnNoWrap = true) {
        return DataViewToHTML(DT.DefaultView, ColumnList, ShowColumnList, MoneyFields, TableWidth, FontFamily, FontColor, TableHeaderText, BorderStyle, AlignTable, TableHeaderColor, FirstRowColor, AdditionalTableStyles, AdditionalTableFormatting, IncludeColumnNames, FontSize, CellPadding, FirstColumnBold, FirstColumnNoWrap);
    }

    /// <summary>
    /// Emits a div-wrapped table: an optional title row, an optional column-name row, then one row
    /// per view row. Cell values and column names are HTML-encoded, but TableHeaderText and the
    /// style arguments are inserted as given.
    /// </summary>
    public static string DataViewToHTML(DataView DV, string[] ColumnList = null!, bool ShowColumnList = false, string[] MoneyFields = null!, string TableWidth = "", string FontFamily = "", string FontColor = "", string TableHeaderText = "", string BorderStyle = "", string AlignTable = "Left", string TableHeaderColor = "", string FirstRowColor = "", string AdditionalTableStyles = "", string AdditionalTableFormatting = "", bool IncludeColumnNames = true, string FontSize = "", string CellPadding = "5", bool FirstColumnBold = false, bool FirstColumnNoWrap = true) {
        StringBuilder sb = new();
        sb.AppendFormat(F("<div align={0}{1}{0}>", '"', AlignTable));
        // In the format string {0} is a double-quote character. An empty BorderStyle defaults to
        // "solid 1px Silver" and an empty FontSize to "x-small".
        sb.AppendFormat(F("<table {1} cellpadding={0}{8}{0} cellspacing={0}0{0} style={0}border: {4}; font-size: {7}; {2} {3} {5}{0} {6}>", '"', (Operators.CompareString(TableWidth, "", TextCompare: false) == 0) ? "" : F("width={0}{1}{0}", '"', TableWidth), (Operators.CompareString(FontFamily, "", TextCompare: false) == 0) ? "" : F("font-family: {0};", FontFamily), (Operators.CompareString(FontColor, "", TextCompare: false) == 0) ? "" : F("color: {0};", FontColor), (Operators.CompareString(BorderStyle, "", TextCompare: false) == 0) ? "solid 1px Silver" : BorderStyle, AdditionalTableStyles, AdditionalTableFormatting, (Operators.CompareString(FontSize, "", TextCompare: false) == 0) ? "x-small" : FontSize, CellPadding));
        string FirstFieldTag = F("style={0}white-space:nowrap;{0}", '"');
        if (Operators.CompareString(TableHeaderText, "", TextCompare: false) != 0) {
            // The title's colspan is the table's full column count, even when ColumnList hides
            // some columns.
            sb.Append(F("<tr align={0}left{0} valign={0}top{0} {1}><th colspan={0}{2}{0}>{3}</th></tr>", '"', (Operators.CompareString(TableHeaderColor, "", TextCompare: false) != 0) ? F("style={0}background-color:{1}{0}", '"', TableHeaderColor) : "", DV.Table!.Columns.Count, TableHeaderText));
        }

        if (IncludeColumnNames) {
            sb.Append(F("<tr align={0}left{0} valign={0}top{0} {1}>", '"', (Operators.CompareString(FirstRowColor, "", TextCompare: false) != 0) ? F("style={0}background-color:{1}{0}", '"', FirstRowColor) : ""));
            foreach (DataColumn Column in DV.Table!.Columns) {
                // A column is shown when its presence in ColumnList equals ShowColumnList, so
                // ShowColumnList true makes ColumnList a whitelist and false makes it a blacklist.
                // A null ColumnList shows every column.
                if (ColumnList == null || ColumnList.Contains(Column.ColumnName) == ShowColumnList) {
                    sb.Append(F("<td {0}><b>{1}</b></td>", (FirstColumnNoWrap && Column == DV.Table!.Columns[0]) ? FirstFieldTag : "", WebUtility.HtmlEncode(Column.ColumnName)));
                }
            }

            sb.Append("</tr>");
        }

        foreach (DataRowView Drv in DV) {
            sb.Append(F("<tr align={0}left{0} valign={0}top{0}>", '"'));
            foreach (DataColumn Column2 in DV.Table!.Columns) {
                if (ColumnList != null && ColumnList.Contains(Column2.ColumnName) != ShowColumnList) {
                    continue;
                }

                string Value;
                // Money columns with a non-empty value are formatted with FormatCurrency in the
                // current culture. Empty money cells stay blank.
                if (MoneyFields != null && MoneyFields.Contains(Column2.ColumnName) && Operators.CompareString(solvodexCore.Nz(Drv[Column2.ColumnName]), "", TextCompare: false) != 0) {
                    Value = Strings.FormatCurrency(solvodexCore.Nz(Drv[Column2.ColumnName]));
                } else {
                    Value = solvodexCore.Nz(Drv[Column2.ColumnName]);
                }
                // Encoding happens before the optional <b> wrapper, so only the cell text is
                // escaped.
                Value = WebUtility.HtmlEncode(Value);

                if (FirstColumnBold && Column2 == DV.Table!.Columns[0]) {
                    Value = F("<b>{0}</b>", Value);
                }

                sb.Append(F("<td {0}>{1}</td>", (FirstColumnNoWrap && Column2 == DV.Table!.Columns[0]) ? FirstFieldTag : "", Value));
            }

            sb.Append("</tr>");
        }

        sb.Append("</table>");
        sb.Append("</div>");
        return sb.ToString();
    }

    /// <summary>
    /// Each thread gets its own Random, created on first use on that thread.
    /// </summary>
    public static Random ThreadSafeRandom => threadLocal.Value;

    private static readonly Random globalRandom = new();
    /// <summary>
    /// Seeds come from one shared Random read under a lock. Threads started at the same moment
    /// therefore get different seeds instead of the same time-based one.
    /// </summary>
    private static readonly ThreadLocal<Random> threadLocal =
        new(() =>
        {
            int seed;
            lock (globalRandom) {
                seed = globalRandom.Next();
            }
            return new Random(seed);
        });
}
