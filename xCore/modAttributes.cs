/*
 * Supplies a Json.NET converter that writes byte arrays as Base64 text and reads Base64 text back
 * into byte arrays.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;

namespace xCore
{
    public sealed class modAttributes
    {
        public class Base64Converter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Byte arrays become Base64 strings; any other value, null included, goes to the
                // writer unchanged.
                if (value != null && value is byte[] bytes)
                    value = bytes.ToBase64String();
                writer.WriteValue(RuntimeHelpers.GetObjectValue(value));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A null token value stays null; anything else is turned to text and decoded from
                // Base64.
                return reader.Value != null ? reader.Value.ToString().Base64ToBytes() : null;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == TypeCache.String.Type;
            }
        }
    }
}
