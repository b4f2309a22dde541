/*
 * Wraps System.Text.Json with fixed options so public fields as well as properties are serialized
 * and read back.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using System.Text.Json.Serialization;

using xCore;

namespace xCore
{
    public static class xMsJson
    {
        public static JsonElement ToJsonElement(object value, bool ignoreNullsAndDefaults = true)
        {
            
            // Options are rebuilt on every call and not shared between calls.
            var options = new JsonSerializerOptions
            {
                IncludeFields = true,
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
            };

            if (ignoreNullsAndDefaults)
            {
                // WhenWritingDefault drops value-type defaults too: an object whose Count field is
                // 0 serializes without Count at all, not just without nulls.
                options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault;
            }

            return JsonSerializer.SerializeToElement(value, options);
        }

        public static string ToJsonString(object value, bool indented = false, bool escapeJson = true)
        {

            // With escapeJson false, the relaxed encoder leaves HTML-sensitive characters such as
            // < and & unescaped.
            var encoder = escapeJson ? JavaScriptEncoder.Create(UnicodeRanges.All) : JavaScriptEncoder.UnsafeRelaxedJsonEscaping;

            return JsonSerializer.Serialize(value, new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = indented,
                Encoder = encoder
            });
        }

        public static T FromJsonString<T>(string value)
        {
            // Case-insensitive matching lets a JSON key "name" fill a member called Name.
            return JsonSerializer.Deserialize<T>(value, new JsonSerializerOptions
            {
                IncludeFields = true,
                PropertyNameCaseInsensitive = true,
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
            });
        }

    }
}
