/*
 * Static helpers shared across the program: they read the client address, origin-source value and
 * port from an HTTP request, test membership in value lists, split lists into chunks, build
 * DataTables, format colours and dates, and wrap delegates in retry, fallback and timeout logic.
 * The request extensions only pull header values and pass them to overloads of the same name that
 * take plain strings. The retry wrappers share one shape: count attempts from 1, log each failure
 * through Logger, sleep between tries, and on the last failure either rethrow or give back a
 * default. Around handled failures they set and clear the Visual Basic ProjectData error state, so
 * an error is only left recorded when it escapes.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using static xCore.modLogger;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json.Linq;
using xCore.xNow;

namespace xCore;

public static partial class solvodexExtensions
{

    /// <summary>
    /// Get Original IP address if behind a proxy.
    /// 
    /// This header will have a single IP address if the request was made with HTTP, 
    /// or a comma separated list of IP addresses if a previous proxy server is 
    /// being used and HTTPS is being used.
    /// </summary>
    /// <param name="Request"></param>
    /// <returns></returns>
    public static string UserHostAddress_Forwarded(this Microsoft.AspNetCore.Http.HttpRequest Request)
    {
        // Both locals are overwritten from the headers below, so the empty-string starting values
        // never reach the call at the end.
        string? xForwardFor = "";
        string? xOriginSource = "";
        // IPv6 of connecting IP
        Request.Headers.TryGetValue("X-Forwarded-For", out StringValues xForward);
        // The StringValues cast yields null when the header is absent, the single value when it
        // appears once, or the values joined with commas when it repeats.
        xForwardFor = (string?)(xForward);

        // IPv6 of last entity in chain.
        Request.Headers.TryGetValue(OriginSourceHeaderName, out StringValues xOriginSourceValues);
        xOriginSource = xOriginSourceValues;
        // The connection's own remote address is passed along as well; it arrives as null when
        // HttpContext, Connection or RemoteIpAddress is missing.
        return UserHostAddress_Forwarded(xForwardFor, Request.HttpContext?.Connection?.RemoteIpAddress?.ToString(), xOriginSource);
    }


    /// <summary>
    /// Reads the origin-source header the same way as UserHostAddress_Forwarded and leaves the
    /// decision to the string overload.
    /// </summary>
    public static bool IsKnownOriginSource(HttpRequest request)
    {
        string? xOriginSource = "";

        // IPv6 of last entity in chain.
        request.Headers.TryGetValue(OriginSourceHeaderName, out StringValues xOriginSourceValues);
        xOriginSource = xOriginSourceValues;

        return IsKnownOriginSource(xOriginSource);
    }


    /// <summary>
    /// The port comes from the Host header, not from any forwarded header; a null Request also
    /// gives a null port through the conditional access.
    /// </summary>
    public static int UrlPort_Forwarded(this Microsoft.AspNetCore.Http.HttpRequest Request)
    {
        // Uses the Host header's port, then falls back to 0.
        return solvodexCore.NzInt(Request?.Host.Port, 0);
    }

    /// <summary>
    /// For a non-nullable value type the null test is never true, so the value comes straight back;
    /// only a null reference or an empty Nullable throws.
    /// </summary>
    public static T ThrowIfNothing<T>(T value, string message) => value == null ? throw new MissingRequiredValueException(message) : value;

    /// <summary>
    /// Check to see if source is IN item(s) in list
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool In<T>(this IEnumerable<T> source, params T[] list)
    {
        // A null source is treated as a miss instead of raising an exception.
        if (source is null)
        {
            return false;
        }

        foreach (var i in source)
        {
            // Each element of source is looked up in list with default equality and the scan stops
            // at the first hit, so the worst case costs the source count times the list count.
            if (((IEnumerable<T>)list).Contains(i))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when every element of source is found in list: source {1,2} with list {1,2,3}
    /// gives true, {1,4} returns false at 4, and an empty source gives true.
    /// </summary>
    public static bool ContainsAll<T>(IEnumerable<T> source, params T[] list)
    {
        if (source is null)
        {
            return false;
        }

        foreach (var i in source)
        {
            if (!((IEnumerable<T>)list).Contains(i))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same test as the enumerable In: true at the first element of source that list also contains,
    /// false for a null or empty source.
    /// </summary>
    public static bool ContainsAny<T>(this IEnumerable<T> source, params T[] list)
    {
        if (source is null)
        {
            return false;
        }

        foreach (var i in source)
        {
            if (((IEnumerable<T>)list).Contains(i))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ordinal, case-sensitive substring test; an empty list gives false, while a null source
    /// raises NullReferenceException as soon as list has an entry.
    /// </summary>
    public static bool ContainsAny(this string source, params string[] list) => list.Any(c => source.Contains(c));

    /// <summary>
    /// Case Sensitivity of a Contains check with a comparison operator
    /// </summary>
    /// <param name="source"></param>
    /// <param name="comparisonType"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool ContainsAny(this string source, StringComparison comparisonType, params string[] list) => list.Any(c => source.IndexOf(c, comparisonType) >= 0);

    /// <summary>
    /// Check to see if source is IN item(s) in list
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool In<T>(this T source, params T[] list)
    {
        // A null source returns false even when list itself holds null; for example 5.In(1, 5)
        // gives true and 4.In(1, 5) false.
        if (source is null)
        {
            return false;
        }

        // Not supported in LINQ to Entities
        return ((IEnumerable<T>)list).Contains(source);
    }


    /// <summary>
    /// A null source makes In false, so NotIn returns true for it.
    /// </summary>
    public static bool NotIn<T>(this T source, params T[] list) => !In(source, list);

    /// <summary>
    /// Strings: Case Insensitive compare
    /// </summary>
    /// <param name="source"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    [DebuggerStepThrough()]
    public static bool In(this string source, params string[] list)
    {
        // Ordinal and case-insensitive, so "ABC".In("abc", "x") gives true; the generic overload
        // would compare strings case-sensitively.
        if (source is null)
        {
            return false;
        }

        // Not supported in LINQ to Entities
        return ((IEnumerable<string>)list).Contains(source, StringComparer.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Because In gives false for a null source, this returns true for null.
    /// </summary>
    [DebuggerStepThrough()]
    public static bool NotIn(this string source, params string[] list)
    {
        return !In(source, list);
    }


    [DebuggerStepThrough()]
    public static bool In<T>(this T source, HashSet<T> list)
    {
        if (source is null)
        {
            return false;
        }

        // The set's own comparer decides equality, so case handling follows however the HashSet
        // was built, not the OrdinalIgnoreCase rule of the string overload.
        return list.Contains(source);
    }

    [DebuggerStepThrough()]
    public static bool NotIn<T>(this T source, HashSet<T> list)
    {
        return !In(source, list);
    }


    /// <summary>
    /// Each item is grouped by its index divided by blockLength: 5 items with blockLength 2 give
    /// blocks [0,1], [2,3] and [4]; an empty source gives an empty array, and blockLength 0 with
    /// any item raises DivideByZeroException.
    /// </summary>
    public static List<T>[] ToBlocks<T>(List<T> source, int blockLength)
    {
        // Split the original list into blocks of blockLength items
        var result = source.Select((x, i) => new { x, i }).GroupBy(v => v.i / blockLength).Select(x => x.Select(v => v.x).ToList()).ToArray();
        return result.ToArray();
    }


    /// <summary>
    /// True whenever the runtime type of cls can be assigned to T, which also covers base classes,
    /// not only interfaces; a null cls fails in GetType and the exception returned by
    /// Logger.LogException_LogOnly is thrown.
    /// </summary>
    public static bool IsInterface<T>(object cls)
    {
        try
        {
            return typeof(T).IsAssignableFrom(cls.GetType());
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            throw Logger.LogException_LogOnly(exception, nameof(IsInterface));
        }
    }

    /// <summary>
    /// The TypeDescriptor converter for T parses the text, and any failure, such as
    /// TryParse&lt;int&gt;("abc", -1), returns defaultValue instead of throwing.
    /// </summary>
    public static T? TryParse<T>(string argument, T? defaultValue = default)
    {
        try
        {
            var conv = TypeDescriptor.GetConverter(typeof(T));
            return conv is null ? defaultValue : (T?)conv.ConvertFromString(argument);
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            var result = defaultValue;
            // The error is cleared before returning because the failure has been handled by
            // falling back to defaultValue.
            ProjectData.ClearProjectError();
            return result;
        }

    }


    /// <summary>
    /// Both bounds are inclusive, so 5.Between(1, 5) is true; bounds given in reverse order never
    /// match.
    /// </summary>
    public static bool Between(this int source, int startNumber, int endNumber) => source >= startNumber && source <= endNumber;
    public static bool Between(this long source, long startNumber, long endNumber) => source >= startNumber && source <= endNumber;
    /// <summary>
    /// The true argument makes the Visual Basic string comparison case-insensitive, so "b" lies
    /// between "A" and "C".
    /// </summary>
    public static bool Between(this string source, string startValue, string endValue) => Operators.CompareString(source, startValue, true) >= 0 && Operators.CompareString(source, endValue, true) <= 0;

    /// <summary>
    /// Returns a new array of size [columns, rows]; a 2x3 input gives a 3x2 result in which
    /// trans[i, j] equals arr[j, i].
    /// </summary>
    public static T[,] TransposeRowsAndColumns<T>(T[,] arr)
    {
        int x = arr.GetLength(0);
        int y = arr.GetLength(1);

        var trans = new T[y, x];

        if (x == y)  // if the 2d array is symetric
        {
            trans = (T[,])arr.Clone();       // just clone the original
            var loopTo = x - 1;
            // Only the strict lower triangle (j < i) is visited, so each off-diagonal pair is
            // swapped once; visiting both triangles would swap every pair back, and row 0 has no
            // cell below the diagonal.
            for (int i = 1; i <= loopTo; i++)
            {
                var loopTo1 = i - 1;
                for (int j = 0; j <= loopTo1; j++)
                {
                    var tmp = trans[i, j];
                    trans[i, j] = trans[j, i];
                    trans[j, i] = tmp;
                }
            }
        }
        else      // for non symetric 2d arrays
        {
            var loopTo2 = y - 1;
            // Every cell of the target is filled from the mirrored source cell, covering y rows by
            // x columns.
            for (int i = 0; i <= loopTo2; i++)
            {
                var loopTo3 = x - 1;
                for (int j = 0; j <= loopTo3; j++)
                {
                    trans[i, j] = arr[j, i];
                }
            }
        }

        return trans;
    }
    /// <summary>
    /// Only the upper bound is checked, giving a message such as "Index Not Found: 5_UB2" for index
    /// 5 on three items; a negative index fails on the array access instead, and both are logged
    /// and rethrown through Logger.
    /// </summary>
    public static string? GetIndex(string[] items, int index)
    {
        try
        {
            var upperBound = items.GetUpperBound(0);
            if (upperBound < index)
            {
                throw new Exception("Index Not Found: " + index + "_UB" + upperBound);
            }

            return items[index];
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            var ex = exception;
            throw Logger.LogException_LogOnly(ex, nameof(GetIndex));
        }
    }

    /// <summary>
    /// An index past the end returns an empty string, but a negative index or a null array still
    /// ends in a logged exception.
    /// </summary>
    public static string? TryGetIndex(string[] items, int index)
    {
        try
        {
            if (items.GetUpperBound(0) < index)
            {
                return "";
            }

            return items[index];
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            var ex = exception;
            throw Logger.LogException_LogOnly(ex, nameof(TryGetIndex));
        }
    }


    /// <summary>
    /// Builds a column letter sequence in base 26 with no zero digit, prepending one letter per
    /// pass; zero or negative input gives an empty string.
    /// </summary>
    public static string GetExcelColumnName(int columnNumber)
    {
        int dividend = columnNumber;
        string columnName = String.Empty;
        while (dividend > 0)
        {
            // Subtracting 1 first maps 1 to 26 onto 'A' to 'Z', so 26 gives modulo 25 and the
            // letter 'Z' with nothing left over.
            int modulo = (dividend - 1) % 26;
            columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
            // dividend minus modulo is always 26k + 1, and rounding the quotient drops the extra
            // 1/26: for 28, modulo 1 gives 'B', then round(27/26) = 1 gives 'A', so the result is
            // "AB".
            dividend = (int)Math.Round((dividend - modulo) / (double)26);
        }
        return columnName;
    }

    /// <summary>
    /// Meant to be called inside a worker's loop; it does nothing for a null worker or one with no
    /// cancellation pending, otherwise Exception_Info is logged and rethrown through Logger.
    /// </summary>
    public static void Verify(BackgroundWorker workerBee)
    {
        try
        {
            if (workerBee is not null && workerBee.CancellationPending)
            {
                throw new Exception_Info("Worker Cancelled");
            }
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            var ex = exception;
            throw Logger.LogException_LogOnly(ex, nameof(Verify));
        }
    }


    /// <summary>
    /// Alpha is ignored; a colour with R 255, G 128 and B 0 gives "#FF8000".
    /// </summary>
    public static string ToHexHTML(this Color c) => String.Format("#{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B);

    /// <summary>
    /// The same colour gives "RGB(255, 128, 0)" in decimal.
    /// </summary>
    public static string ToRGB(Color c) => String.Format("RGB({0}, {1}, {2})", c.R, c.G, c.B);

    public static TimeSpan Minutes(int val) => TimeSpan.FromMinutes(val);
    public static TimeSpan Days(int val) => TimeSpan.FromDays(val);

    public static DateTime Before(TimeSpan val, DateTime date) => date.Subtract(val);

    /// <summary>
    /// True only when strictly more than interval has passed since val by the clock of xNow.Now();
    /// a val in the future gives a negative span and so false.
    /// </summary>
    public static bool Expired(DateTime val, TimeSpan interval) => (bool)(xNow.xNow.Now().Subtract(val).TotalSeconds > interval.TotalSeconds);

    /// <summary>
    /// The input is turned into a DateTime by solvodexCore.NzDate with DateTime.MinValue as the
    /// fallback, then checked by the DateTime overload.
    /// </summary>
    public static bool IsEmpty(this object input) => IsEmpty(solvodexCore.NzDate(input, DateTime.MinValue));

    /// <summary>
    /// A date counts as empty only when it equals exactly DateTime.MinValue or DateTime.MaxValue.
    /// </summary>
    public static bool IsEmpty(this DateTime input) => In(input, DateTime.MinValue, DateTime.MaxValue);


    /// <summary>
    /// Convert DateTime to ISO8601 String Format
    /// </summary>
    /// <example>
    /// 2013-03-19T00:00:07+07:00
    /// </example>
    /// <param name="dateTime"></param>
    /// <param name="withSeparators">Example: 20130319T000007+0700</param>
    /// <param name="showTimezone"></param>
    /// <param name="millisecondPrecision"></param>
    /// <returns></returns>
    public static string ToISO8601(DateTime dateTime, bool withSeparators = true, bool showTimezone = true, int millisecondPrecision = 0)
    {
        // DateTime holds seven fractional digits (ticks), so the precision must lie between 0 and
        // 7.
        if (millisecondPrecision < 0)
        {
            throw new Exception("Invalid: millisecondPrecision cannot be less than 0");
        }

        if (millisecondPrecision > 7)
        {
            throw new Exception("Invalid: millisecondPrecision cannot be greater than 7");
        }


        // Precision 3 gives the pattern "yyyy-MM-ddTHH:mm:ss.fffK"; K writes "Z" for a UTC value,
        // the offset for a local one and nothing for an unspecified Kind.
        var dateTimeFormat = "yyyy-MM-ddTHH:mm:ss" + (millisecondPrecision > 0 ? "." + new string('f', millisecondPrecision) : "") + "K";

        // Date time: 2013-03-19T00:00:07+07:00
        if (!withSeparators)
        {
            // Removing "-" and ":" gives the compact pattern "yyyyMMddTHHmmss.fffK".
            dateTimeFormat = dateTimeFormat.Replace("-", "").Replace(":", "");
        }

        if (!showTimezone)
        {
            // Dropping K leaves the timestamp with no zone marker of any kind.
            dateTimeFormat = dateTimeFormat.Replace("K", "");
        }

        // Formats with the invariant culture, so the calendar and separators do not depend on the
        // current culture.
        var str = dateTime.ToString(dateTimeFormat, CultureInfo.InvariantCulture);

        return str;
    }

    /// <summary>
    /// Both ends are exclusive, so an input equal to beginDate or endDate returns false; Compare
    /// uses ticks only and ignores Kind.
    /// </summary>
    public static bool IsWithinRange(DateTime input, DateTime beginDate, DateTime endDate)
    {
        try
        {
            if (DateTime.Compare(input, beginDate) > 0 && DateTime.Compare(input, endDate) < 0)
            {
                return true;
            }

            return false;
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            throw Logger.LogException_LogOnly(exception, nameof(IsWithinRange));
        }
    }


    /// <summary>
    /// The time of day is kept down to the second; milliseconds are dropped and the result has an
    /// unspecified Kind.
    /// </summary>
    public static DateTime FirstDayOfMonth(DateTime value) => new (value.Year, value.Month, 1, value.Hour, value.Minute, value.Second);
    /// <summary>
    /// The day comes from DaysInMonth, so a February in a leap year ends on day 29, and the time is
    /// set to 23:59:59.
    /// </summary>
    public static DateTime LastDayOfMonth(DateTime value) => new (value.Year, value.Month, DateTime.DaysInMonth(value.Year, value.Month), 23, 59, 59);


    /// <summary>
    /// DayOfWeek counts Sunday as 0, so the result is the Sunday on or before value with the same
    /// time: a Wednesday (3) moves back three days.
    /// </summary>
    public static DateTime FirstDayOfWeek(DateTime value) => value.AddDays(0 - (int)value.DayOfWeek);

    /// <summary>
    /// Turns a two-digit year into four digits using a window that ends 25 years after the current
    /// year.
    /// </summary>
    public static int FourDigitYear(int year)
    {
        // The clone is a writable copy, so setting TwoDigitYearMax neither fails on a read-only
        // culture calendar nor changes the shared one.
        var cal = (Calendar)CultureInfo.CurrentCulture.Calendar.Clone();
        cal.TwoDigitYearMax = solvodexCore.NowLambda().AddYears(25).Year;
        // With a maximum year N, two-digit values up to N's last two digits fall in N's century
        // and larger values in the century before; values already four digits long come back
        // unchanged.
        return cal.ToFourDigitYear(year);
    }

#region Number

    /// <summary>
    /// An empty or unparseable value gives null; parsing follows the current culture, and the "/"
    /// in the output is that culture's date separator.
    /// </summary>
    public static string? GetValidDate(string value)
    {
        if (IsNullOrEmpty(value))
        {
            return null;
        }

        if (DateTime.TryParse(value, out var dt))
        {
            return $"{dt:MM/dd/yyyy}";
        }

        return null;
    }

    /// <summary>
    /// The "C" format uses the current culture's currency symbol and decimal places.
    /// </summary>
    public static string ToCurrency(decimal amount) => string.Format("{0:C}", amount);

#endregion

#region Extensions

    /// <summary>
    /// ToList evaluates the selection at once, so later changes to list do not show in the result.
    /// </summary>
    public static IEnumerable<V?> Values<K, V>(IEnumerable<KeyValuePair<K, V?>> list) => list.Select(kvp => kvp.Value).ToList();
    public static IEnumerable<K?> Keys<K, V>(this IEnumerable<KeyValuePair<K, V?>> list) => list.Select(kvp => kvp.Key).ToList();

    /// <summary>
    /// Builds one column per property that TypeDescriptor reports for the declared type T, then one
    /// row per item; an empty list gives the columns with no rows.
    /// </summary>
    public static DataTable ConvertToDataTable<T>(IList<T> data)
    {
        var properties = TypeDescriptor.GetProperties(typeof(T));
        var table = new DataTable();
        var loopTo = properties.Count - 1;
        for (int i = 0; i <= loopTo; i++)
        {
            PropertyDescriptor prop = properties[i];
            // Nullable properties are added with their underlying type because a DataColumn cannot
            // be of type Nullable<T>; their null values are stored as DBNull below.
            table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
        }

        foreach (T item in data)
        {
            var row = table.NewRow();
            var loopTo2 = properties.Count - 1;
            for (int i = 0; i <= loopTo2; i++)
            {
                PropertyDescriptor prop = properties[i];
                row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
            }

            table.Rows.Add(row);
        }

        return table;
    }

#endregion

#region thread sleep and retry extensions
    /// <summary>
    /// Every exception is logged and retried; once attempt reaches attempts the exception is
    /// rethrown or the loop simply ends, depending on throwException, and attempts of 1 or less
    /// allow one run only.
    /// </summary>
    public static async Task ExecuteWithRetryAsync(Func<Task> method, int attempts, int sleepMilliseconds, bool throwException)
    {
        var attempt = 0;
        while (true)
        {
            try
            {
                attempt += 1;
                await method();
                break;
            }
            catch (Exception ex)
            {
                Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAsync));
                if (attempt >= attempts)
                {
                    if (throwException)
                    {
                        throw;
                    }
                    else
                    {
                        break;
                    }
                }

                Logger.Log($"Retry: {attempt}", nameof(ExecuteWithRetryAsync));
                // Thread.Sleep holds the thread running this continuation for the whole delay,
                // unlike the Task.Delay used by the generic overload.
                Thread.Sleep(sleepMilliseconds);
                ProjectData.ClearProjectError();
            }
        }
    }

    /// <summary>
    /// Only exceptions of type exType are retried; any other type leaves at once, and on success
    /// the 1-based attempt number is returned, such as 2 when the second run works.
    /// </summary>
    public static async Task<int> ExecuteWithRetryAsync<exType>(Func<Task> method, int attempts, int sleepMilliseconds) where exType : Exception
    {
        var attempt = 0;
        while (true)
        {
            try
            {
                attempt += 1;
                await method();
                return attempt;
            }
            catch (exType ex)
            {
                Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAsync));
                if (attempt >= attempts)
                {
                    throw;
                }

                Logger.Log($"Retry: {attempt}", nameof(ExecuteWithRetryAsync));
                Thread.Sleep(sleepMilliseconds);
                ProjectData.ClearProjectError();
            }
        }
    }

    /// <summary>
    /// Returns the method's result; after the last failure it rethrows or, with throwException
    /// false, returns default(T).
    /// </summary>
    public static async Task<T?> ExecuteWithRetryAsync<T>(Func<Task<T?>> method, int attempts, int sleepMilliseconds, bool throwException)
    {
        var attempt = 0;
        while (true)
        {
            try
            {
                attempt += 1;
                return await method();
            }
            catch (Exception ex)
            {
                Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAsync));
                if (attempt >= attempts)
                {
                    if (throwException)
                    {
                        throw;
                    }
                    else
                    {
                        return default;
                    }
                }

                Logger.Log($"Retry: {attempt}", nameof(ExecuteWithRetryAsync));
                await Task.Delay(sleepMilliseconds);
                ProjectData.ClearProjectError();
            }
        }
    }

    /// <summary>
    /// A failure on the last attempt is rethrown, logged once more by the outer catch and replaced
    /// by what Logger returns; "Exit" is logged in both cases.
    /// </summary>
    public static void ExecuteWithRetry(int attempts, int sleepMilliseconds, Action A)
    {
        try
        {
            Logger.Log("Enter", nameof(ExecuteWithRetry));
            var attempt = 0;

            while (true)
            {
                try
                {
                    attempt += 1;
                    A();
                    break;
                }
                catch (Exception ex)
                {
                    Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetry));
                    if (attempt >= attempts)
                    {
                        throw;
                    }

                    Logger.Log("Retry: " + attempt, nameof(ExecuteWithRetry));
                    Thread.Sleep(sleepMilliseconds);
                    ProjectData.ClearProjectError();
                }
            }
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            var ex = exception;
            throw Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetry));
        }
        finally
        {
            Logger.Log("Exit", nameof(ExecuteWithRetry));
        }
    }

    /// <summary>
    /// Run A up to the given number of attempts, sleeping between attempts while fContinue allows another try.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="A"></param>
    /// <param name="fContinue"></param>
    /// <param name="attempts"></param>
    /// <param name="sleepMilliseconds"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static T? ExecuteWithRetry<T>(Func<T?> A, Func<Exception?,bool> fContinue, int attempts, int sleepMilliseconds)
    {
        // fContinue sees each exception and can end the retries early by returning false; with
        // attempts of 3 and fContinue always true, A runs at most three times with two sleeps.
        try
        {
            Logger.Log("Enter", nameof(ExecuteWithRetry));

            for (int i = 1, loopTo = attempts; i <= loopTo; i++)
            {
                try
                {
                    Logger.Log($"Attempt {i}...", nameof(ExecuteWithRetry));
                    return A();
                }
                catch (Exception ex6)
                {
                    ProjectData.SetProjectError(ex6);
                    var ex = ex6;
                    Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetry));
                    if (fContinue(ex) is false || i >= attempts)
                    {
                        throw;
                    }

                    Thread.Sleep(sleepMilliseconds);
                    ProjectData.ClearProjectError();
                }
            }

            // Reached only when attempts is zero or negative, because otherwise each pass either
            // returns or throws.
            throw new Exception("Error processing");
        }
        catch (Exception ex1)
        {
            ProjectData.SetProjectError(ex1);
            var ex = ex1;
            throw Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetry));
        }
        finally
        {
            Logger.Log("Exit", nameof(ExecuteWithRetry));
        }
    }

    public static async Task<T?> ExecuteWithRetryAsync<T>(Func<Task<T?>> a, Func<Exception?, bool> fContinue, int attempts, int sleepMilliseconds)
    {
        // Same flow as the synchronous ExecuteWithRetry with fContinue, but awaits the delegate;
        // the pause between attempts still uses Thread.Sleep.
        try
        {
            Logger.Log("Enter", nameof(ExecuteWithRetryAsync));

            for (int i = 1, loopTo = attempts; i <= loopTo; i++)
            {
                try
                {
                    Logger.Log($"Attempt {i}...", nameof(ExecuteWithRetryAsync));
                    return await a();
                }
                catch (Exception ex6)
                {
                    ProjectData.SetProjectError(ex6);
                    var ex = ex6;
                    Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAsync));
                    if (fContinue(ex) is false || i >= attempts)
                    {
                        throw;
                    }

                    Thread.Sleep(sleepMilliseconds);
                    ProjectData.ClearProjectError();
                }
            }

            throw new Exception("Error processing");
        }
        catch (Exception ex1)
        {
            ProjectData.SetProjectError(ex1);
            var ex = ex1;
            throw Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAsync));
        }
        finally
        {
            Logger.Log("Exit", nameof(ExecuteWithRetryAsync));
        }
    }

    /// <summary>
    /// Run A up to the given number of attempts, sleeping between attempts, and return the attempt that succeeded.
    /// </summary>
    /// <param name="A"></param>
    /// <param name="attempts"></param>
    /// <param name="sleepMilliseconds"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static int ExecuteWithRetry_ReturnAttempts(Action A, int attempts, int sleepMilliseconds)
    {
        // Returns the 1-based attempt on which A finished, for example 3 after two failures.
        try
        {
            Logger.Log("Enter", nameof(ExecuteWithRetry_ReturnAttempts));

            for (int i = 1, loopTo = attempts; i <= loopTo; i++)
            {
                try
                {
                    Logger.Log($"Attempt {i}...", nameof(ExecuteWithRetry_ReturnAttempts));
                    A();

                    return i;
                }
                catch (Exception ex6)
                {
                    ProjectData.SetProjectError(ex6);
                    var ex = ex6;
                    Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetry_ReturnAttempts));

                    if (i >= attempts)
                    {
                        throw;
                    }
                    Thread.Sleep(sleepMilliseconds);
                    ProjectData.ClearProjectError();
                }
            }

            throw new Exception("Error processing");
        }
        catch (Exception ex1)
        {
            ProjectData.SetProjectError(ex1);
            var ex = ex1;
            Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetry_ReturnAttempts));
            // Unlike the other wrappers, the caught exception is rethrown as is after logging
            // rather than the one Logger returns.
            throw;
        }
        finally
        {
            Logger.Log("Exit", nameof(ExecuteWithRetry_ReturnAttempts));
        }
    }

    /// <summary>
    /// Run A (or backup when forceBackup is set) up to the given number of attempts, sleeping between attempts.
    /// Falls back to backup after the last attempt or on access denied, and sends an alert e-mail on a late success.
    /// </summary>
    /// <param name="A"></param>
    /// <param name="backup"></param>
    /// <param name="attempts"></param>
    /// <param name="sleepMilliseconds"></param>
    /// <param name="forceBackup"></param>
    /// <param name="alertInfo"></param>
    /// <exception cref="Exception"></exception>
    public static void ExecuteWithRetryAndBackup(Action A, Action backup, int attempts, int sleepMilliseconds, bool forceBackup, solvodexDictionary alertInfo)
    {
        // When forceBackup is true every attempt runs backup instead of A, and the fallback path
        // below runs backup once more.
        try
        {
            Logger.Log("Enter", nameof(ExecuteWithRetryAndBackup));
            var loopTo = attempts;
            for (int i = 1; i <= loopTo; i++)
            {
                try
                {
                    Logger.Log($"Attempt {i}...", nameof(ExecuteWithRetryAndBackup));
                    if (forceBackup == true)
                    {
                        backup();
                    }
                    else
                    {
                        A();
                    }

                    // The alert goes out only when success came after a retry, with a body built
                    // from alertInfo.ToHTML(); because it is sent inside the try, an exception
                    // from SendEmail is handled like a failed attempt.
                    if (i != 1)
                    {
                        xEmail.xEmail.SendEmail("ops-alerts@example.com", $"SUCCEEDED: {solvodexCore.MethodName_Caller} Retry Attempt #{i}", alertInfo.ToHTML());
                    }

                    return;
                }
                catch (Exception ex6)
                {
                    ProjectData.SetProjectError(ex6);
                    var ex = ex6;
                    Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAndBackup));
                    // The last attempt, or a message containing "access denied" in any case,
                    // switches straight to backup instead of waiting for further retries.
                    if (i >= attempts || ex.Message.ToLower().Contains("access denied"))
                    {
                        try
                        {
                            Logger.Log("Backup Attempt...", nameof(ExecuteWithRetryAndBackup));
                            backup();
                            xEmail.xEmail.SendEmail("ops-alerts@example.com", $"SUCCEEDED: {solvodexCore.MethodName_Caller} Backup Attempt #{i}", alertInfo.ToHTML());
                            ProjectData.ClearProjectError();
                            return;
                        }
                        catch (Exception ex2)
                        {
                            ProjectData.SetProjectError(ex2);
                            Logger.Log("All Attempts Failed...", nameof(ExecuteWithRetryAndBackup));
                            // The backup's own exception, not the one from A, is what leaves this
                            // block.
                            throw;
                        }
                    }

                    Thread.Sleep(sleepMilliseconds);
                    ProjectData.ClearProjectError();
                }
            }

            throw new Exception("Error processing");
        }
        catch (Exception ex1)
        {
            ProjectData.SetProjectError(ex1);
            var ex = ex1;
            throw Logger.LogException_LogOnly(ex, nameof(ExecuteWithRetryAndBackup));
        }
        finally
        {
            Logger.Log("Exit", nameof(ExecuteWithRetryAndBackup));
        }
    }
#endregion

#region Threading

    /// <summary>
    /// A timeout of zero or less leaves the token uncancelled by time, so it only ends if cancelled
    /// some other way.
    /// </summary>
    public static CancellationToken GenerateCancellationToken(TimeSpan timeout)
    {
        var timeoutTokenSource = new CancellationTokenSource();
        if (timeout.TotalMilliseconds > 0d)
        {
            timeoutTokenSource.CancelAfter(timeout);
        }

        return timeoutTokenSource.Token;
    }

    public static bool IsCompatible(Version featureVersion, string version)
    {
        try
        {
            // The string must hold at least major and minor, so "1" raises ArgumentException,
            // which is logged and rethrown.
            return IsCompatible(featureVersion, new Version(version));
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            var ex = exception;
            Logger.LogException_LogOnly(ex, nameof(IsCompatible));
            throw;
        }
    }

    /// <summary>
    /// Missing components count as lower, so version "2.0" against featureVersion 2.0.0 gives
    /// false, while "2.1" gives true.
    /// </summary>
    public static bool IsCompatible(Version featureVersion, Version version) => version.CompareTo(featureVersion) >= 0;

    /// <summary>
    /// Execute a task with the defined timeout. T = return object of action
    ///  ex:
    ///  dynamic result = ExecuteWithTimeout(Function()
    ///                                          return VBMailer_GetFilesToSend(InputPath,sslCerPath,sslKeyPath, mLastRunTime, true)
    ///                                      End Function, (Timeout.Minutes(10).TotalSeconds), "VBMailer_GetFilesToSend")
    ///     results in a success or exception of "Timed Out ( VBMailer_GetFilesToSend)" has occurred.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="A"></param>
    /// <param name="TimeoutSeconds"></param>
    /// <param name="ExMessage"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static T? ExecuteWithTimeout<T>(Func<T?> A, int TimeoutSeconds, string ExMessage)
    {
        // If the wait times out the task keeps running in the background and its result is
        // discarded; an exception from A surfaces as an AggregateException from Wait.
        var task = Task.Run(A);
        if (task.Wait(TimeSpan.FromSeconds(TimeoutSeconds)))
            return task.Result;
        throw new Exception($"Timed out ({ExMessage})");
    }

    /// <summary>
    /// Chunks up an array into blocks of 100
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Data"></param>
    /// <param name="ListSize"></param>
    /// <returns></returns>
    public static IEnumerable<List<T>> SplitList<T>(List<T> Data, int ListSize = 100)
    {
        // Yields copies made by GetRange, so 250 items with ListSize 100 give chunks of 100, 100
        // and 50; an empty list yields nothing, and no work happens until the result is
        // enumerated.
        for (int i = 0, loopTo = Data.Count - 1, loopTo1 = ListSize; loopTo1 < 0 ? i >= loopTo : i <= loopTo; i += loopTo1)
            yield return Data.GetRange(i, Math.Min(ListSize, Data.Count - i));
    }


#endregion

}
