/*
 * Wraps the converter that StaticMethodsOfConverters.GetDefaultValueConverter returns for a source
 * and target type pair. Fixed SourceType and TargetType values, when set, override the types the
 * binding passes in. Null passes through unchanged in both directions. A conversion that throws
 * yields DependencyProperty.UnsetValue going forward or Binding.DoNothing going back, instead of
 * propagating the exception.
 */
using OMS.View.Core.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class DefaultValueConverter : IValueConverter
    {
        public static DefaultValueConverter Instance { get; } = new DefaultValueConverter(null, null);

        public DefaultValueConverter()
        {
        }

        public DefaultValueConverter(Type sourceType, Type targetType)
        {
            SourceType = sourceType;
            TargetType = targetType;
        }

        public Type SourceType { get; }
        public Type TargetType { get; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            // A configured TargetType replaces whatever type the binding requests; Instance has
            // neither type set, so it follows the binding's own target type.
            if (TargetType != null)
            {
                targetType = TargetType;
            }

            var converter = StaticMethodsOfConverters.GetDefaultValueConverter(value.GetType(), targetType, false);
            try
            {
                return converter.Convert(value, targetType, parameter, culture);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            // Converting back looks up a converter from SourceType, or from the binding's
            // requested type when SourceType is unset, to the value's runtime type. The lookup's
            // last argument is true here and false in Convert.
            var sourceType = SourceType ?? targetType;
            var converter = StaticMethodsOfConverters.GetDefaultValueConverter(sourceType, value.GetType(), true);
            try
            {
                return converter.ConvertBack(value, sourceType, parameter, culture);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
        }

        #endregion
    }
}
