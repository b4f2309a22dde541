/*
 * Defines a query-string-backed dictionary, marker attributes for serialization, and a dictionary
 * that collects text lines of up to 40 characters. xNonSerialized also caches, per type, the
 * public instance fields and properties that do not carry it. solvodexDictionaryLines keys each
 * line by the line count at the moment it is added. If Localization has been called first, it
 * passes text and label through the supplied function before storing them, and ToString joins the
 * lines with CRLF.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.IdentityModel.Tokens;
using NLog;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore
{
    public class UrlSerializableDictionary : solvodexDictionary, ISerializable
    {
        public void Deserialize(string data)
        {
            // Parses a URL query string such as "a=1&b=2" into name/value pairs and passes them to
            // the base Add overload with an empty second argument.
            this.Add(System.Web.HttpUtility.ParseQueryString(data), "");
        }

        public string Serialize()
        {
            // The serialized form is whatever the base ToString produces.
            return this.ToString();
        }

    }
    [AttributeUsage((AttributeTargets.Property | AttributeTargets.Field), Inherited = false, AllowMultiple = false)]
    public sealed class xNonSerialized : System.Attribute
    {
        
        /// <summary>
        /// The static initializer runs inside this class's type constructor, so DeclaringType is
        /// this attribute type itself.
        /// </summary>
        private static System.Type _CachedType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
        public static System.Type CachedType { get { return _CachedType; } }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<System.Type, System.Collections.Generic.Dictionary<string, System.Reflection.FieldInfo>> _FieldsCache = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, System.Collections.Generic.Dictionary<string, System.Reflection.FieldInfo>>();
        /// <summary>
        /// Returns the cached map for the type if there is one; otherwise it builds the map from
        /// public instance fields lacking this attribute and caches it. Lookups ignore case, so
        /// "name" finds a field "Name". If two threads miss at the same time, both build a map,
        /// TryAdd keeps the first, and each caller gets the map it built.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, System.Reflection.FieldInfo> CachedSerializableFields(System.Type objectType)
        {
            System.Collections.Generic.Dictionary<string, System.Reflection.FieldInfo> value = default;
            if (_FieldsCache.TryGetValue(objectType, out value))
                return value; //Cached
            else
            {
                System.Reflection.FieldInfo[] allFieldInfos = objectType.GetFields(System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                value = allFieldInfos.Where(x => !x.CachedIsDefined(CachedType)).ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
                _FieldsCache.TryAdd(objectType, value);
                return value;
            }
        }
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<System.Type, System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo>> _PropertiesCache = new System.Collections.Concurrent.ConcurrentDictionary<System.Type, System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo>>();
        /// <summary>
        /// Same caching scheme as CachedSerializableFields, applied to public instance properties.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo> CachedSerializableProperties(System.Type objectType)
        {
            System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo> value = default;
            if (_PropertiesCache.TryGetValue(objectType, out value))
                return value; //Cached
            else
            {
                System.Reflection.PropertyInfo[] allPropertyInfos = objectType.GetProperties(System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                value = allPropertyInfos.Where(x => !x.CachedIsDefined(CachedType)).ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
                _PropertiesCache.TryAdd(objectType, value);
                return value;
            }
        }
    }

    [AttributeUsage((AttributeTargets.Property | AttributeTargets.Field), Inherited = false, AllowMultiple = false)]
    public sealed class xEnumAsString : System.Attribute
    {


        private static System.Type _CachedType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
        public static System.Type CachedType { get { return _CachedType; } }
    }

    [AttributeUsage((AttributeTargets.Enum), Inherited = false, AllowMultiple = false)]
    public sealed class xEnumValueIfNotFound : System.Attribute
    {
        public object Value;
        private static System.Type _CachedType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
        public static System.Type CachedType { get { return _CachedType; } }

    }


    [AttributeUsage((AttributeTargets.Property | AttributeTargets.Field), Inherited = false, AllowMultiple = false)]
    public sealed class xEnumAsInt : System.Attribute
    {


        private static System.Type _CachedType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
        public static System.Type CachedType { get { return _CachedType; } }
    }

    public class xDuplicateKeyException : System.Exception
    {
        public xDuplicateKeyException(string message, System.Exception innerException) : base(message, innerException)
        {

        }

        public xDuplicateKeyException(string message) : base(message)
        {


        }

    }

    public class solvodexDictionaryLines : solvodexDictionary
    {
        /// <summary>
        /// Stays unset until Localization is called; AddLine and AddFormattedLine localize only
        /// when the function is present.
        /// </summary>
        xCore.xGateway.Receipt.EnumLanguage MyLocalization_Language;
        System.Func<string, xCore.xGateway.Receipt.EnumLanguage, string> MyLocalization_Function;
        public void Localization(xCore.xGateway.Receipt.EnumLanguage localizationLanguage, System.Func<string, xCore.xGateway.Receipt.EnumLanguage, string> localizationFunction)
        {
            this.MyLocalization_Language = localizationLanguage;
            this.MyLocalization_Function = localizationFunction;
        }

        /// <summary>
        /// Empty or null text adds nothing. Text longer than 40 characters after the label is
        /// prepended is cut into 40-character chunks. For 95 characters: 95/40 = 2.375 rounds up to
        /// 3, minus 1 gives 2, so chunks start at positions 1, 41 and 81. Each chunk goes back
        /// through AddLine, where it is trimmed, localized again if a function is set, and stored
        /// uncentered.
        /// </summary>
        public void AddLine(string text, string label = "", bool center = false)
        {
            if (!text.IsNullOrEmpty())
            {

                if (MyLocalization_Function is object)
                {
                    text = MyLocalization_Function.Invoke(text, MyLocalization_Language);
                    label = MyLocalization_Function.Invoke(label, MyLocalization_Language);
                }
                text = label + text.Trim();
                if (text.Length > 40)
                {
                    var maxLoop = solvodexCore.NzInt(solvodexCore.NzDec_RoundUp(text.Length / (double)40, 0), 0) - 1;
                    for (int i = 0, loopTo = maxLoop; i <= loopTo; i++)
                        AddLine(text.xMid(i * 40 + 1, 40));
                }
                else
                {
                    // Left padding only, using integer division: a 30-character line gets
                    // (40-30)/2 = 5 leading spaces.
                    if (center && text.Length < 40)
                        text = ("").PadLeft((40 - text.Length) / 2) + text;
                    // Count before the insert is the key, so lines get keys "0", "1", "2" in
                    // insertion order.
                    this.Add(Count.ToString(), text);
                }
            }
        }


        /// <summary>
        /// Unlike AddLine, overflow is not wrapped. Text past 40 characters is dropped at a word
        /// boundary, and trim=false keeps the caller's surrounding whitespace.
        /// </summary>
        public void AddFormattedLine(string text, string label = "", bool trim = true)
        {
            if (!text.IsNullOrEmpty())
            {
                if (MyLocalization_Function is object)
                {
                    text = MyLocalization_Function.Invoke(text, MyLocalization_Language);
                    label = MyLocalization_Function.Invoke(label, MyLocalization_Language);
                }
                text = label + (trim ? text.Trim() : text);
                if (text.Length > 40)
                    text = TrimWordsBeyond40Chars(text);
                this.Add(Count.ToString(), text);
            }
        }

        public override string ToString()
        {
            return Values.ToArray().ToJoin("\r\n");
        }

        /// <summary>
        /// Keeps whole words while the running length, including the single spaces between them,
        /// stays within 40. Ten 5-letter words: after six, the total is 5 + 5*6 = 35, and a seventh
        /// would make 41, so six words are returned. A first word longer than 40 characters gives
        /// an empty string.
        /// </summary>
        private string TrimWordsBeyond40Chars(string input)
        {
            string[] words = input.Split(' ');
            List<string> resultWords = new List<string>();

            int totalLength = 0;
            foreach (var word in words)
            {
                // A separator space is counted only when a word has already been kept. Empty
                // entries from repeated spaces still add a separator.
                if (totalLength + word.Length + (resultWords.Count > 0 ? 1 : 0) > 40)
                    break;

                resultWords.Add(word);
                totalLength += word.Length + (resultWords.Count > 1 ? 1 : 0);
            }

            return string.Join(" ", resultWords);
        }

    }

}
