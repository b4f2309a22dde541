/*
 * Lets a JSON value typed as string or string array travel as one delimited string. Reading splits
 * a string token, and writing joins an array through ToJoinComma before serializing it.
 */
using Newtonsoft.Json;
using System;

namespace xCore
{
    public class StringArrayConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => solvodexExtensions.In(objectType, TypeCache.String.Type, TypeCache.StringArray.Type);

        /// <summary>
        /// A string token "a,,b;c" becomes ["a","b","c"], since both delimiters split and empty
        /// entries are dropped; any other token returns the raw reader value.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            reader.TokenType == JsonToken.String && reader.Value != null
                ? reader.Value.ToString().Split(new char[2]
                {
                    ',',
                    ';'
                }, StringSplitOptions.RemoveEmptyEntries)
                : reader.Value;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value != null && value.GetType() == TypeCache.StringArray.Type)
                value = ((string[])value).ToJoinComma();
            serializer.Serialize(writer, value);
        }
    }
}
