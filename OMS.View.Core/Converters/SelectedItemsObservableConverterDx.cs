/*
 * A markup-extension converter that wraps a bound sequence in an
 * ObservableRangeCollection<object>. On the way back, it copies the items into an
 * ObservableRangeCollection of the element type given as the converter parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using OMS.Utils;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    public class SelectedItemsObservableConverterDx : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The source must implement IEnumerable<object>, which reference-type collections
                // satisfy through covariance; a sequence of value types such as List<int> fails
                // the cast.
                return new ObservableRangeCollection<object>((IEnumerable<object>)value);
            }

            // A null source yields a plain List<object>, not an observable collection.
            return new List<object>();
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var t = (Type)parameter;

            if (t == null)
            {
                return value;
            }

            var ret = Activator.CreateInstance(typeof(ObservableRangeCollection<>).MakeGenericType(t)) as IList;
            if (ret == null)
            {
                return value;
            }

            // The back-conversion requires an IList; any other non-null value throws
            // InvalidCastException.
            var values = (IList)value;
            if (values != null)
            {
                foreach (var obj in values)
                {
                    // ChangeType throws unless the item is IConvertible or already of type t.
                    var item = Convert.ChangeType(obj, t);
                    ret.Add(item);
                }
            }

            return ret;
        }

        #endregion
    }
}
