/*
 * Json.NET contract resolver that builds each property name from two xMid slices of the original
 * name, lowercasing only the first slice, and hands out one lazily created shared instance.
 */
using Newtonsoft.Json.Serialization;
using System.Reflection;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;

namespace xCore
{
	public class CamelCaseContractResolver :  DefaultContractResolver
	{
		protected override string ResolvePropertyName(string propertyName)
        {
            // ToLower follows the current culture's casing rules.
            return propertyName.xMid(1, 1).ToLower() + propertyName.xMid(2);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            return base.CreateProperty(member, memberSerialization);
        }
        
        /// <summary>
        /// Reusing one resolver lets Json.NET reuse the contracts it caches per resolver instance
        /// instead of building them again.
        /// </summary>
        public static IContractResolver CachedResolver()
        {
            if (_CachedResolver == null) _CachedResolver = new CamelCaseContractResolver();
            return _CachedResolver;
        }

        private static IContractResolver _CachedResolver;
    }
}
