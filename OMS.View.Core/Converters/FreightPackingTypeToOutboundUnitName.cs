/*
 * Multi-binding converter that shows a freight packing type's name, with values[0] as the
 * FreightPackingType and values[1] as an optional custom name. The custom name is used only for
 * FreightPackingType.Custom and only when it is not blank; every other case goes to an
 * EnumValueToString with the same parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(FreightPackingType), typeof(string))]
    public class FreightPackingTypeToOutboundUnitName : IMultiValueConverter
    {
        private static readonly EnumValueToString EnumNames = new EnumValueToString();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, an empty array or a first value that is not a FreightPackingType produce null.
            if (values == null || !values.Any() || !(values[0] is FreightPackingType freightPackingType))
            {
                return null;
            }

            if (freightPackingType == FreightPackingType.Custom && values.Length > 1)
            {
                if (values[1] is string customFreightPackingName && !string.IsNullOrWhiteSpace(customFreightPackingName))
                {
                    return customFreightPackingName;
                }
            }

            // Passing the parameter on lets keywords such as TOUPPER apply here too; a blank
            // custom name also lands here and shows the enum's own text.
            return EnumNames.Convert(freightPackingType, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
