/*
 * Multi-binding AND: returns true only when every bound value is a boxed bool set to true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class MultiBooleanANDConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool entries such as DependencyProperty.UnsetValue count as false, and an empty
            // values array gives true because All holds for no elements.
            if (values.All(x => x is bool val && val))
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
