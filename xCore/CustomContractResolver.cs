using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;
using System.Reflection;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore
{
    /// <summary>
    /// Each flag combination has one shared instance, since the flags are private and only set
    /// through the factory methods.
    /// </summary>
    internal class CustomContractResolver : DefaultContractResolver
    {
        #region Properties

        private bool Lowercase { get { return _Lowercase; } set { _Lowercase = value; } }
		private bool _Lowercase = false;
        private bool IgnoreBlankProperties { get { return _IgnoreBlankProperties; } set { _IgnoreBlankProperties = value; } }
        private bool _IgnoreBlankProperties = false;

        #endregion

        #region Methods

        /// <summary>
        /// Resolve the json property name to lowercase (for the current object only)
        /// </summary>
        protected override string ResolvePropertyName(string propertyName)
        {
            // Lowercases the whole name, so "HelloWorld" becomes "helloworld", unlike the
            // camel-case resolver.
            if (Lowercase)
            {
                return propertyName.ToLower();
            }
            else
            {
                return base.ResolvePropertyName(propertyName);
            }
        }

        /// <summary>
        /// Skips string properties with a blank value when blank properties are ignored
        /// </summary>
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty jp = default(JsonProperty);
            jp = base.CreateProperty(member, memberSerialization);

            if (IgnoreBlankProperties)
            {
                // Only properties declared as string get the blank check; other types always
                // serialize.
                if (jp.PropertyType == TypeCache.String.Type)
                {
                    // Runs for every object written, so the value is fetched through the
                    // property's value provider on each serialization.
                    jp.ShouldSerialize = instance =>
                                            {
                                                // Reads the member (property or field) through the
                                                // value provider; a null value is skipped as blank.
                                                string val = Conversions.ToString(jp.ValueProvider.GetValue(instance));
                                                // Both null and empty strings are left out;
                                                // whitespace-only strings are still written.
                                                if (val.IsNullOrEmpty())
                                                {
                                                    return false;
                                                }
                                                else
                                                {
                                                    return true;
                                                }
                                            };
                }
            }

            return jp;
        }

        /// <summary>
        /// Returns null when neither flag is set, so the caller gets Newtonsoft's default naming.
        /// </summary>
        public static IContractResolver CachedResolver(bool lowercase, bool ignoreBlankProperties)
        {
            if (lowercase && ignoreBlankProperties)
            {
                return LowercaseAndIgnoreBlankPropertiesContractResolver();
            }
            else if (lowercase)
            {
                return LowercaseContractResolver();
            }
            else if (ignoreBlankProperties)
            {
                return IgnoreBlankPropertiesContractResolver();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Serialize HelloWorld to helloworld (and all other .ToJson calls)
        /// </summary>
        public static IContractResolver LowercaseContractResolver()
        {
            // Created lazily; concurrent first calls may build more than one instance, but each
            // acts the same.
            if (_lowercaseResolver == null) _lowercaseResolver = new CustomContractResolver { Lowercase = true };
            return _lowercaseResolver;
        }

        /// <summary>
        /// No blank json string properties in the serialized output
        /// </summary>
        public static IContractResolver IgnoreBlankPropertiesContractResolver()
        {
            if (_ignoreBlankPropertiesResolver == null) _ignoreBlankPropertiesResolver = new CustomContractResolver { IgnoreBlankProperties = true };
            return _ignoreBlankPropertiesResolver;
        }

        /// <summary>
        /// Serialize HelloWorld to helloworld (and all other .ToJson calls) + No blank json string properties in the serialized output
        /// </summary>
        public static IContractResolver LowercaseAndIgnoreBlankPropertiesContractResolver()
        {
            if (_lowercaseAndIgnoreBlankPropertiesResolver == null) _lowercaseAndIgnoreBlankPropertiesResolver = new CustomContractResolver { Lowercase = true, IgnoreBlankProperties = true };
            return _lowercaseAndIgnoreBlankPropertiesResolver;
        }

        #endregion

        #region Variables

        private static CustomContractResolver _lowercaseResolver;
        private static CustomContractResolver _ignoreBlankPropertiesResolver;
        private static CustomContractResolver _lowercaseAndIgnoreBlankPropertiesResolver;

        #endregion
    }
}
