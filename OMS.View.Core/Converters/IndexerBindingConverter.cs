/*
 * Reads an element from a bound item at an index, using HasIndex from BaseIndexerConverter to test
 * for and fetch it. The index comes from the parameter when only the item is bound, or from the
 * second bound value otherwise, and the result can be turned into a string on request.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class IndexerBindingConverter : BaseIndexerConverter, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // handle variant if used with only one value
            object index, item, result;
            if (values.Length == 1)
            {
                // A parameter that does not parse as an int leaves the target unchanged via
                // Binding.DoNothing; because the parameter is the index here, ForceToString cannot
                // be used with a single bound value.
                if (!int.TryParse(parameter != null ? parameter.ToString() : null, out var i))
                {
                    return System.Windows.Data.Binding.DoNothing;
                }

                item = values[0];
                index = i;
            }
            else if (values.Length > 1)
            {
                item = values[0];
                // Values beyond the second are ignored.
                index = values[1];
            }
            else
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // When HasIndex reports false the target receives null, not DoNothing.
            if (!HasIndex(item, index, out result))
            {
                return null;
            }

            // if parameter asks for a string, return the result as string if it is not null
            if (parameter?.ToString()?.Equals("ForceToString", StringComparison.InvariantCultureIgnoreCase) != true)
            {
                // Any parameter other than ForceToString in any case, a numeric index parameter
                // included, returns the raw element.
                return result;
            }

            return result == null ? null : result.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
