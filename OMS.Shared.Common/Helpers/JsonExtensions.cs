using System;
using Newtonsoft.Json;

namespace OMS.Shared.Common.Helpers
{
    public static class JsonExtensions
    {
        // <summary>
        // Deserializes the JSON to the specified type, or returns null when the
        // payload is missing or cannot be read as that type.
        // </summary>
        public static T DeserializeOrNull<T>(this string json) where T : class
        {
            // Blank input returns null without calling the serializer.
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                });
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
