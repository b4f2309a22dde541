/*
 * Reads attributes through reflection and turns them into display strings or values for
 * properties, fields, types and enum members. Description-based display names fall back to the
 * member's own name, and Name, margin and custom-code lookups read settings attached to single
 * enum members. The enum helpers find the member with Enum.GetName and read its attributes from
 * the FieldInfo that GetMember returns. The property helpers read an attribute that names another
 * property, then fetch that property's value from a supplied object.
 */
using OMS.Shared.Common.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace OMS.Shared.Common.Helpers
{
    public static class AttributeHelper
    {
        /// <summary>
        /// Passing true to GetCustomAttributes also searches inherited attributes, and the first
        /// DescriptionAttribute found wins; with none, the property's own name is returned.
        /// </summary>
        public static string GetDisplayName(this PropertyInfo property)
        {
            var attr = property.GetCustomAttributes(true).FirstOrDefault(o => o is DescriptionAttribute) as DescriptionAttribute;

            string displayName = property.Name;

            if (attr != null)
            {
                displayName = attr.Description;
            }

            return displayName;
        }

        /// <summary>
        /// Returns null when the property has no FormBuilderItemSettingsAttribute, so callers must
        /// handle a missing setting.
        /// </summary>
        public static FormBuilderItemSettingsAttribute GetFormBuilderItemSettings(this PropertyInfo property)
        {
            var attr = property.GetCustomAttributes(true).FirstOrDefault(o => o is FormBuilderItemSettingsAttribute) as FormBuilderItemSettingsAttribute;

            return attr;
        }

        public static string GetDisplayName(this FieldInfo fiend)
        {
            var attr = fiend.GetCustomAttributes(true).FirstOrDefault(o => o is DescriptionAttribute) as DescriptionAttribute;

            string displayName = fiend.Name;

            if (attr != null)
            {
                displayName = attr.Description;
            }

            return displayName;
        }

        public static string GetDisplayName(this Type type)
        {
            var attr = type.GetCustomAttributes(true).FirstOrDefault(o => o is DescriptionAttribute) as DescriptionAttribute;

            string displayName = type.Name;

            if (attr != null)
            {
                displayName = attr.Description;
            }

            return displayName;
        }

        /// <summary>
        /// The value is resolved against typeof(T), not its runtime type, and only null gives an
        /// empty string. The value must map to a named member of T that carries a
        /// DescriptionAttribute, because both the name lookup and the [0] indexing rely on one
        /// existing.
        /// </summary>
        public static string GetDisplayName<T>(object enumValue)
        {
            if (enumValue == null)
            {
                return String.Empty;
            }

            var enumType = typeof(T);
            return ((DescriptionAttribute)enumType.GetMember(Enum.GetName(enumType, enumValue))[0].GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
        }

        /// <summary>
        /// Same lookup as the generic overload, but the enum type is passed in and null is not
        /// checked.
        /// </summary>
        public static string GetDisplayName(object enumValue, Type type)
        {
            return ((DescriptionAttribute)type.GetMember(Enum.GetName(type, enumValue))[0].GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
        }

        /// <summary>
        /// The callers that pass an enum value alone: read as GetDisplayName(object, Type) reads it.
        /// </summary>
        public static string GetDisplayName(this Enum enumValue)
        {
            return GetDisplayName(enumValue, enumValue.GetType());
        }

        public static string GetName<T>(object enumValue)
        {
            if (enumValue == null)
            {
                return String.Empty;
            }

            var enumType = typeof(T);
            return ((NameAttribute)enumType.GetMember(Enum.GetName(enumType, enumValue))[0].GetCustomAttributes(typeof(NameAttribute), false)[0]).Name;
        }

        /// <summary>
        /// Results differ by case: null input or a value with no named member gives an empty
        /// string, while a named member without a NameAttribute gives null.
        /// </summary>
        public static string GetName(this object enumValue)
        {
            if (enumValue == null)
            {
                return String.Empty;
            }

            var type = enumValue.GetType();
            // Enum.GetName returns null for a numeric value that matches no member, such as a
            // value cast from 99, and this check keeps that null away from GetMember.
            var name = Enum.GetName(type, enumValue);
            if (name == null)
            {
                return String.Empty;
            }

            var attributes = type.GetMember(name)[0].GetCustomAttributes(typeof(NameAttribute), false);
            return attributes.Length > 0 ? ((NameAttribute)attributes[0]).Name : null;
        }

        /// <summary>
        /// Unlike GetName(object), this overload falls back to the field's own name when no
        /// NameAttribute is present.
        /// </summary>
        public static string GetName(this FieldInfo fiend)
        {
            var attr = fiend.GetCustomAttributes(true).FirstOrDefault(o => o is NameAttribute) as NameAttribute;

            string name = fiend.Name;

            if (attr != null)
            {
                name = attr.Name;
            }

            return name;
        }

        /// <summary>
        /// The first DisplayObjectAttribute's DisplayPropertyName is looked up on obj's runtime
        /// type and that property's value is returned as text. A missing attribute, a null obj or
        /// an unknown property name gives an empty string, and a null property value gives null.
        /// </summary>
        public static string GetObjectDisplayName(this PropertyInfo property, object obj)
        {
            var attributes = property.GetCustomAttributes(false).OfType<DisplayObjectAttribute>().ToList();
            if (attributes.Any() && obj != null)
            {
                var displayProperty = obj.GetType().GetProperty(attributes[0].DisplayPropertyName);
                if (displayProperty == null) return string.Empty;

                return displayProperty.GetValue(obj)?.ToString();
            }
            return string.Empty;
        }

        public static bool HasComparableProperty(this PropertyInfo property)
        {
            var attributes = property.GetCustomAttributes(false).OfType<ComparablePropertyAttribute>().ToList();
            return attributes.Count > 0;
        }

        /// <summary>
        /// Works like GetObjectDisplayName but returns the raw value named by the attribute's
        /// PropertyName, and null instead of an empty string in every miss case.
        /// </summary>
        public static object GetComparableProperty(this PropertyInfo property, object obj)
        {
            var attributes = property.GetCustomAttributes(false).OfType<ComparablePropertyAttribute>().ToList();
            if (attributes.Any() && obj != null)
            {
                var comparableProperty = obj.GetType().GetProperty(attributes[0].PropertyName);
                if (comparableProperty == null) return null;

                return comparableProperty.GetValue(obj);
            }
            return null;
        }

        public static bool HasDisplayName(this PropertyInfo property)
        {
            return property.GetCustomAttributes(false).OfType<DisplayObjectAttribute>().Any();
        }

        public static bool HasTimespan(this PropertyInfo property)
        {
            return property.GetCustomAttributes(false).OfType<TimespanOfSeconds>().Any();
        }

        /// <summary>
        /// Delegates to AsTimespan on the first TimespanOfSeconds attribute, passing obj along;
        /// returns null when the property has none.
        /// </summary>
        public static TimeSpan? GetTimespan(this PropertyInfo property, object obj)
        {
            var attributes = property.GetCustomAttributes(false).OfType<TimespanOfSeconds>().ToList();
            if (attributes.Any())
            {
                return attributes[0].AsTimespan(obj);
            }
            return null;
        }

        public static IEnumerable<T> GetAttributes<T>(this PropertyInfo property)
        {
            return property.GetCustomAttributes(true).OfType<T>();
        }

        /// <summary>
        /// Reads attributes declared on obj's runtime type, including inherited ones; a null obj
        /// returns null rather than an empty sequence.
        /// </summary>
        public static IEnumerable<T> GetAttributes<T>(this object obj)
        {
            if (obj == null) return null;
            var t = obj.GetType();
            var attrs = t.GetCustomAttributes(true);
            return attrs.OfType<T>();
        }

        /// <summary>
        /// The member is found by the value's ToString text, and null is returned when no attribute
        /// of type T is applied to it.
        /// </summary>
        public static T GetAttributes<T>(this Enum enumVal) where T : Attribute
        {
            var memInfo = enumVal.GetType().GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>
        /// Returns null for null input or when the member has no MarkupMarginAttribute; the value
        /// must be a named member of its enum for GetMember to find it.
        /// </summary>
        public static int? GetMargin(this object enumValue)
        {
            if (enumValue == null)
            {
                return null;
            }

            var type = enumValue.GetType();
            var attributes = type.GetMember(Enum.GetName(type, enumValue))[0].GetCustomAttributes(typeof(MarkupMarginAttribute), false);
            return attributes.Length > 0 ? (int?)((MarkupMarginAttribute)attributes[0]).Margin : null;
        }

        /// <summary>
        /// Follows the same rules as GetMargin, reading CustomCodeAttribute.Code instead.
        /// </summary>
        public static string GetCustomCode(this object enumValue)
        {
            if (enumValue == null)
            {
                return null;
            }

            var type = enumValue.GetType();
            var attributes = type.GetMember(Enum.GetName(type, enumValue))[0].GetCustomAttributes(typeof(CustomCodeAttribute), false);
            return attributes.Length > 0 ? ((CustomCodeAttribute)attributes[0]).Code : null;
        }
    }
}
