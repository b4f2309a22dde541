using System;
using System.Globalization;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Json;

/// <summary>
/// Serializes DateTime as plain calendar date (YYYY-MM-dd), not ISO-8601 full timestamp.
/// Reads same format back as DateTime. Use for date-only API fields (e.g. pointInTimeDate, onDate).
/// </summary>
public class CalendarDateJsonConverter : JsonConverter
{
    /// <summary>
    /// Invariant culture keeps ASCII digits and '-' separators whatever the server culture.
    /// </summary>
    private const string CalendarDateFormat = "yyyy-MM-dd";

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
    }

    /// <summary>
    /// Writes only the date part; time and Kind are dropped, e.g. 2024-03-05T23:30Z becomes
    /// "2024-03-05".
    /// </summary>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteValue(((DateTime)value).ToString(CalendarDateFormat, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// A null token yields null for DateTime? and DateTime.MinValue for DateTime.
    /// </summary>
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var isNullable = objectType == typeof(DateTime?);

        if (reader.TokenType == JsonToken.Null)
        {
            return isNullable ? (DateTime?)null : default(DateTime);
        }

        // When Newtonsoft has already parsed the value (e.g. DateTimeOffset or DateTime from "yyyy-MM-dd"),
        // don't round-trip through string - that would produce the wrong calendar date (e.g. previous day).
        if (reader.TokenType == JsonToken.Date)
        {
            var value = reader.Value;
            // DateTimeOffset.DateTime keeps the wall-clock value and drops the offset, so the
            // calendar day stays as sent.
            DateTime date = value is DateTimeOffset dto ? dto.DateTime : (DateTime)reader.Value!;
            return date;
        }

        var str = reader.Value?.ToString();
        if (string.IsNullOrWhiteSpace(str))
        {
            // Blank strings are treated like null.
            return isNullable ? null : default(DateTime);
        }

        // Try exact calendar format first; fall back to general parse
        if (DateTime.TryParseExact(str, CalendarDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
        {
            return parsed;
        }

        // Non-calendar strings still parse; RoundtripKind keeps a 'Z' or offset as a Kind, and
        // invalid text throws FormatException.
        return DateTime.Parse(str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}
