/*
 * Evaluates an expression string with DataTable.Compute, building the string by formatting bound
 * values into a format taken from the converter parameter or from the first bound value. The
 * single-value and multi-value Convert follow the same steps: build the expression, compute it on
 * the shared DataTable, then pass the result through the converter that
 * StaticMethodsOfConverters.GetDefaultValueConverter returns for the result's type and the target
 * type. Any exception along the way becomes DependencyProperty.UnsetValue, so the binding falls
 * back to its FallbackValue or default.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using OMS.View.Core.Helpers;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(object), typeof(object))]
    [ValueConversion(typeof(object[]), typeof(object))]
    public class ExpressionConverter : WithoutConvertBackMultiConverter, IValueConverter
    {
        /// <summary>
        /// One DataTable serves every Compute call made through this instance, including the static
        /// Instance.
        /// </summary>
        private readonly DataTable dataTable = new DataTable();

        public static ExpressionConverter Instance { get; } = new ExpressionConverter();

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string expression;
                // With no values the parameter is the whole expression; with a parameter the
                // values fill its placeholders, so "{0}*{1}" with 3 and 4 gives "3*4", which
                // Compute returns as 12.
                if (values == null || values.Length == 0)
                {
                    expression = (string)parameter;
                }
                else if (parameter != null)
                {
                    expression = string.Format((string)parameter, values);
                }
                else if (values.Length == 1)
                {
                    expression = (string)values[0];
                }
                else
                {
                    // The first value is the format and the whole array is the argument list, so
                    // {0} refers to the format itself: values "{1}+{2}", 3, 4 give "3+4".
                    expression = string.Format((string)values[0], values);
                }

                var p = this.dataTable.Compute(expression, "");
                return StaticMethodsOfConverters.GetDefaultValueConverter(p.GetType(), targetType, false).Convert(p, targetType, null, culture);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string expression;
                // Same order as the multi-value version: value 5 with parameter "{0}>3" gives
                // "5>3", which computes to true.
                if (value == null)
                {
                    expression = (string)parameter;
                }
                else if (parameter != null)
                {
                    expression = string.Format((string)parameter, value);
                }
                else
                {
                    expression = (string)value;
                }

                var p = this.dataTable.Compute(expression, "");
                return StaticMethodsOfConverters.GetDefaultValueConverter(p.GetType(), targetType, false).Convert(p, targetType, null, culture);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands off to the multi-value ConvertBack of WithoutConvertBackMultiConverter with a
            // one-element type array and returns its first element.
            return this.ConvertBack(value, new[] { targetType }, parameter, culture)[0];
        }
    }
}
