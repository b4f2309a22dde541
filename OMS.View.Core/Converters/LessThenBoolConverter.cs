/*
 * Tests whether a numeric value is below a threshold passed in the parameter as "threshold;invert"
 * and returns a bool. The threshold is parsed into the value's own type (int, long, decimal or
 * double) using the current culture, and an optional second part "invert" in any case flips the
 * answer.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class LessThenBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = parameter?.ToString()?.Split(";");
            if (param == null)
            {
                return false;
            }

            if (param.Length == 0)
            {
                return false;
            }

            var paramOne = param[0];

            var paramInvert = param.Length > 1 ? param[1] : null;

            bool result = false;
            // Only these four types are compared; any other value, such as a float or null, leaves
            // result false, which invert turns into true.
            if (value is int)
            {
                int intValue = (int)value;
                int intParam = Int32.Parse(paramOne);
                result = intValue < intParam;
            }

            if (value is long)
            {
                long longValue = (long)value;
                long longParam = Int64.Parse(paramOne);
                result = longValue < longParam;
            }

            if (value is decimal)
            {
                decimal decimalValue = (decimal)value;
                decimal decimalParam = decimal.Parse(paramOne);
                result = decimalValue < decimalParam;
            }

            if (value is double)
            {
                double doubleValue = (double)value;
                double doubleParam = double.Parse(paramOne);
                result = doubleValue < doubleParam;
            }

            // For example, value 5 with "10;invert" tests 5 < 10, which is true, and is returned
            // as false.
            if (paramInvert != null && paramInvert.Equals("invert", StringComparison.InvariantCultureIgnoreCase))
            {
                return !result;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The incoming value is returned unchanged, unboxed as bool?.
            var val = (bool?)value;
            return val;
        }
    }
}
