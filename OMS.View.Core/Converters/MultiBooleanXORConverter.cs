/*
 * Multi-binding converter that returns true as soon as any bound value is a boxed true, and false
 * otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class MultiBooleanXORConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Two or more true inputs still give true; non-bool entries are ignored, and an empty
            // array gives false.
            if (values.Any(x => x is bool val && val))
            {
                return true;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
