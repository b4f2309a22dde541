using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using OMS.View.Core.Converters;

namespace OMS.View.Core.Helpers
{
    /// <summary>
    /// Builds the converters used by DefaultValueConverter and ExpressionConverter: a value is passed through
    /// when it already has the wanted type, otherwise converted with the type's TypeConverter or IConvertible.
    /// </summary>
    public static class StaticMethodsOfConverters
    {
        /// <summary>
        /// A converter between sourceType and targetType. With targetToSource the converter is used from the
        /// target back to the source (ConvertBack); both directions convert to the type they are asked for.
        /// </summary>
        public static IValueConverter GetDefaultValueConverter(Type sourceType, Type targetType, bool targetToSource)
        {
            return new TypeValueConverter(targetToSource ? targetType : sourceType, targetToSource ? sourceType : targetType);
        }

        public static DefaultValueConverter GetValueTypeConverter(Type sourceType, Type targetType)
        {
            return new DefaultValueConverter(sourceType, targetType);
        }

        /// <summary>Converts value to type; throws when no conversion exists.</summary>
        public static object ChangeType(object value, Type type, CultureInfo culture)
        {
            if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value))
                return value;

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;
            if (value is string text && text.Length == 0 && target != type)
                return null;
            if (target == typeof(string))
                return System.Convert.ToString(value, culture);

            var targetConverter = TypeDescriptor.GetConverter(target);
            if (targetConverter.CanConvertFrom(value.GetType()))
                return targetConverter.ConvertFrom(null, culture, value);

            var sourceConverter = TypeDescriptor.GetConverter(value.GetType());
            if (sourceConverter.CanConvertTo(target))
                return sourceConverter.ConvertTo(null, culture, value, target);

            if (target.IsEnum)
                return Enum.ToObject(target, value);

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return System.Convert.ChangeType(value, target, culture);

            throw new InvalidOperationException($"Cannot convert {value.GetType().Name} to {type.Name}.");
        }

        private sealed class TypeValueConverter : IValueConverter
        {
            private readonly Type _sourceType;
            private readonly Type _targetType;

            public TypeValueConverter(Type sourceType, Type targetType)
            {
                _sourceType = sourceType;
                _targetType = targetType;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return ChangeType(value, targetType ?? _targetType, culture ?? CultureInfo.CurrentCulture);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return ChangeType(value, targetType ?? _sourceType, culture ?? CultureInfo.CurrentCulture);
            }
        }
    }
}
