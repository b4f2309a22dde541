/*
 * A markup-extension converter that turns a collection of enum values into their descriptions for
 * display, and maps descriptions back to enum members. The enum type is passed as the converter
 * parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using OMS.Shared.Common.Extensions;

namespace OMS.View.Core.Converters
{
    #region

    

    #endregion

    public class SelectedItemsEnumConverterDx : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumType = (Type)parameter;

            if (value != null)
            {
                var sourceEnumerable = (IEnumerable)value;
                var list = new List<string>();
                foreach (var selectedValue in sourceEnumerable)
                {
                    // Each item is parsed from its ToString text, so items may be enum members,
                    // names or numeric text; text that matches none of these throws
                    // ArgumentException.
                    var item = (Enum)Enum.Parse(enumType, selectedValue.ToString()); 
                    list.Add(item.GetEnumDescription());
                }

                return list;
            }

            // Unlike the display direction's non-null case, a null source returns null rather than
            // an empty list.
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumType = (Type)parameter;

            if (enumType == null)
            {
                return value;
            }

            var ret = Activator.CreateInstance(typeof(List<>).MakeGenericType(enumType)) as IList;
            if (ret == null)
            {
                return value;
            }

            // All enum members are listed once, and each incoming text is then matched against
            // their descriptions, ignoring case.
            var listOfValues = Enum.GetValues(enumType).Cast<Enum>().ToList();
            var values = (IEnumerable)value;
            if (values != null)
            {
                foreach (var description in values)
                {
                    // The first match in Enum.GetValues order wins, so duplicate descriptions
                    // always resolve to the same member.
                    var item = listOfValues.FirstOrDefault(x => x.GetEnumDescription().Equals(description.ToString(), StringComparison.InvariantCultureIgnoreCase));
                    ret.Add(item);
                }
            }

            return ret;
        }

        #endregion
    }
}
