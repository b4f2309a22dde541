/*
 * A converter usable directly as a XAML markup extension. It copies a bound collection into a
 * List<object> and, on the way back, rebuilds a strongly typed List<T> whose element type is
 * passed as the converter parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    public class SelectedItemsConverterDx : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Returning this lets the converter be written inline as a markup extension instead of
        /// being declared as a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value != null)
            {
                var list = new List<object>();
                foreach (var obj in (IEnumerable)value)
                {
                    list.Add(obj);
                }

                return list;
            }

            // A null source gives an empty list rather than null, so the target always receives a
            // collection.
            return new List<object>();
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A parameter that is not a Type throws InvalidCastException; a null parameter returns
            // the value unchanged.
            var t = (Type)parameter;

            if (t == null)
            {
                return value;
            }

            var ret = Activator.CreateInstance(typeof(List<>).MakeGenericType(t)) as IList;
            if (ret == null)
            {
                return value;
            }

            var values = (IEnumerable)value;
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
