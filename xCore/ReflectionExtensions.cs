/*
 * Reads and writes fields and properties through MemberInfo so that callers can treat both kinds
 * alike; each helper switches on MemberType and casts to FieldInfo or PropertyInfo. GetMemberName
 * prefers a Newtonsoft JsonProperty name, and GetMemberValueAsType converts a read value to the
 * requested type. ObjectToDictionary collects an object's public members into a name-to-value map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace xCore
{
    public static class ReflectionExtensions
    {
        public static Type GetMemberType(MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
            }
            // Members that are neither fields nor properties report the type held in
            // TypeCache.String instead of failing.
            return TypeCache.String.Type;
        }

        public static string GetMemberName(MemberInfo member)
        {
            var isJsonMember = (JsonPropertyAttribute)member.GetCustomAttribute(typeof(JsonPropertyAttribute));
            string returnValue = member.Name;

            // A JsonProperty attribute without a PropertyName leaves the declared member name in
            // place.
            if (isJsonMember != null && isJsonMember.PropertyName != null)
            {
                returnValue = isJsonMember.PropertyName;
            }

            return returnValue;
        }

        public static object GetMemberValue(MemberInfo member, object originalObject)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).GetValue(originalObject);
                case MemberTypes.Property:
                    return ((PropertyInfo)member).GetValue(originalObject);
            }
            return null;
        }

        public static T GetMemberValueAsType<T>(MemberInfo memberInfo, object instance)
        {
            object value = GetMemberValue(memberInfo, instance);
            // A null value gives default(T): null for reference types, and zero or false for value
            // types.
            if (value == null) return default(T);
            if (value is T typedValue) return typedValue;
            // Convert.ChangeType uses the current culture, so a double 1.5 becomes "1,5" under a
            // comma-decimal culture. Values that don't implement IConvertible throw
            // InvalidCastException.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
        }

        public static void SetMemberValue(MemberInfo member, object originalObject, object value)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    ((FieldInfo)member).SetValue(originalObject, value);
                    return;
                case MemberTypes.Property:
                    ((PropertyInfo)member).SetValue(originalObject, value);
                    return;
            }
        }

        public static bool ImplementsInterface(Type theType, Type theInterface)
        {
            // A null type yields false. GetInterfaces lists only the interfaces a type implements,
            // so an interface type passed here matches the interfaces it extends but not itself.
            return theType?.GetInterfaces().Contains(theInterface) ?? false;
        }

        public static Dictionary<string, object> ObjectToDictionary(object o)
        {
            var returnDictionary = new Dictionary<string, object>();
            if (o == null) return returnDictionary;
            var members = new List<MemberInfo>();
            FieldInfo[] fieldInfos;
            PropertyInfo[] propertyInfos;

            // Fields are taken only when public, instance and marked CompilerGenerated, while
            // every public instance property is taken.
            fieldInfos = o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetCustomAttributes(typeof(CompilerGeneratedAttribute)).Any()).ToArray();
            propertyInfos = o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            members.AddRange(fieldInfos);
            members.AddRange(propertyInfos);

            foreach (MemberInfo member in members)
            {
                // Members marked JsonIgnore are skipped, and keys use the declared member name
                // rather than any JsonProperty name.
                if (member.GetCustomAttribute<JsonIgnoreAttribute>() != null) continue;
                returnDictionary.Add(member.Name, GetMemberValue(member, o));
            }

            return returnDictionary;
        }
    }
}
