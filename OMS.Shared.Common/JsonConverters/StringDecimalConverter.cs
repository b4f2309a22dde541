/*
 * Writes nullable decimals as JSON strings with two decimal places in the invariant culture, so
 * 3.456m becomes "3.46" and 7m becomes "7.00"; null is written as JSON null.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace OMS.Shared.Common.JsonConverters
{
    public class StringDecimalConverter : JsonConverter<decimal?>
    {
        /// <summary>
        /// Returning false makes the serializer read decimals with its default handling.
        /// </summary>
        public override bool CanRead => false;

        public override decimal? ReadJson(JsonReader reader, Type objectType, decimal? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.ReadAsDecimal();
        }

        public override void WriteJson(JsonWriter writer, decimal? value, JsonSerializer serializer)
        {
            writer.WriteValue(value.HasValue ? value.Value.ToString("0.00", CultureInfo.InvariantCulture) : null);
        }
    }
}
