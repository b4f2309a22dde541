using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OMS.Shared.Common.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Performs deep cloning manipulation by utilizing the json serialization and deserialization.
        /// Note: Not run this with any huge object it will take time.
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            var jsonSerializerSetting = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj, jsonSerializerSetting));
        }

        /// <summary>
        /// Performs deep cloning manipulation by utilizing the json serialization and deserialization.
        /// Note: Not run this with any huge object it will take time.
        /// </summary>
        public static TResult DeepClone<TParam, TResult>(this TParam obj)
        {
            var jsonSerializerSetting = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject<TResult>(JsonConvert.SerializeObject(obj, jsonSerializerSetting));
        }

        /// <summary>
        /// Wraps one value in a list of exactly one element, allocated at that size.
        /// </summary>
        public static List<T> AsList<T>(this T obj)
        {
            const int size = 1;
            var result = new List<T>(size);
            // SetCount sets the length without adding items, so the single slot can be written
            // straight through the span.
            CollectionsMarshal.SetCount(result, size);
            CollectionsMarshal.AsSpan(result)[0] = obj;
            return result;
        }

        /// <summary>
        /// Runs the action on the object and returns the same object, so it can finish an
        /// object initializer.
        /// </summary>
        public static T Self<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
