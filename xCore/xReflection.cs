/*
 * Reads and writes public fields or properties by name, converting incoming values to the member's
 * type first. SetValue and GetValue look members up through GetMember and then fetch the concrete
 * field or property. ConvertValue handles common primitive types with solvodexCore's Nz helpers
 * and fallbacks, unwraps nullable types, and leaves everything else to Convert.ChangeType.
 */
using System;
using System.Reflection;

namespace xCore
{
    public static class xReflection
    {
        public static void SetValue(object obj, string name, object value)
        {
            // An unknown name does nothing, and a readonly field or a property without a setter is
            // skipped without any error.
            foreach (var memberInfo in obj.GetType().GetMember(name))
            {
                if (memberInfo.MemberType == MemberTypes.Field)
                {
                    var fieldInfo = obj.GetType().GetField(name);

                    if (!fieldInfo.IsInitOnly)
                    {
                        var convertedValue = ConvertValue(fieldInfo.FieldType, value);
                        fieldInfo.SetValue(obj, convertedValue);
                    }
                }
                else if (memberInfo.MemberType == MemberTypes.Property)
                {
                    var propertyInfo = obj.GetType().GetProperty(name);

                    if (propertyInfo.CanWrite)
                    {
                        var convertedValue = ConvertValue(propertyInfo.PropertyType, value);
                        propertyInfo.SetValue(obj, convertedValue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first matching field or property. A missing member also gives null, so the
        /// result cannot tell absence from a null value.
        /// </summary>
        public static object GetValue(object obj, string name)
        {
            foreach (var memberInfo in obj.GetType().GetMember(name))
            {
                if (memberInfo.MemberType == MemberTypes.Field)
                    return obj.GetType().GetField(name).GetValue(obj);
                if (memberInfo.MemberType == MemberTypes.Property)
                    return obj.GetType().GetProperty(name).GetValue(obj);
            }

            return null;
        }

        public static object ConvertValue(Type type, object value)
        {
            // Each mapped type passes a fallback (false, 0, decimal zero or DateTime.MinValue) to
            // its Nz helper.
            if (type == TypeCache.Boolean.Type) return solvodexCore.NzBool(value, false);
            if (type == TypeCache.Integer.Type) return solvodexCore.NzInt(value, 0);
            if (type == TypeCache.Short.Type) return solvodexCore.NzShort(value, 0);
            if (type == TypeCache.Decimal.Type) return solvodexCore.NzDec(value, decimal.Zero);
            if (type == TypeCache.Long.Type) return solvodexCore.NzLng(value, 0L);
            if (type == TypeCache.Date.Type) return solvodexCore.NzDate(value, DateTime.MinValue);

            // Nullable value types keep null as null and otherwise convert to their underlying type.
            var underlyingType = Nullable.GetUnderlyingType(type);
            // For int? with "5", this recurses with int and takes the NzInt branch.
            if (underlyingType != null) return value == null ? null : ConvertValue(underlyingType, value);

            // For a value type, Convert.ChangeType throws when given null or a value it cannot
            // convert.
            return Convert.ChangeType(value, type);
        }
    }
}
