/*
 * Maps a boxed bool to the BooleanEnum members True or False, and maps a BooleanEnum back to a
 * bool; the two directions keep no state and do not depend on each other.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OMS.Domain.Enums;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(Enum), typeof(bool?))]
    public class BoolToBooleanEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, and any value that is not a bool, produce null rather than an enum member.
            if (value == null || !(value is bool))
            {
                return null;
            }
            var val = (bool)value;

            return val ? BooleanEnum.True : BooleanEnum.False;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value is BooleanEnum ? (BooleanEnum)value : (BooleanEnum?)null;

            // A value that is not a BooleanEnum, null included, maps back to false; only a
            // BooleanEnum member other than True and False reaches the null default below.
            if (val == null)
            {
                return false;
            }

            switch (val)
            {
                case BooleanEnum.False:
                    return false;
                case BooleanEnum.True:
                    return true;
                default:
                    return null;
            }
        }
    }
}
