/*
 * Turns a flags enum value into a comma-separated list of the descriptions of the flags it
 * contains, taking the candidate flags from the enum Type passed as the converter parameter. If
 * the value is not an enum or the parameter is not a Type, the result is an empty string.
 */
using OMS.Shared.Common.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace OMS.View.Core.Converters
{
    public class BitEnumValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValues = string.Empty;
            if (value is Enum flagsType)
            {
                if (parameter is Type enumType)
                {
                    var enums = Enum.GetValues(enumType);
                    // Starts at index 1 to skip the first value GetValues returns, the one with
                    // the smallest underlying value; if that is a zero member, HasFlag would
                    // report it for every value.
                    for (var i = 1; i < enums.Length; i++)
                    {
                        var enumValue = (Enum) enums.GetValue(i);
                        if (flagsType.HasFlag(enumValue))
                        {
                            enumValues = string.IsNullOrEmpty(enumValues)
                                ? enumValue.GetEnumDescription()
                                : $"{enumValues}, {enumValue.GetEnumDescription()}";
                        }
                    }
                }
            }
            return enumValues;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
