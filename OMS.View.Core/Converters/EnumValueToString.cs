/*
 * Turns an enum value into display text, preferring the name from AttributeHelper.GetName and
 * falling back to the description from GetEnumDescription. The converter parameter steers the
 * result: DONOTUSENAME skips the name, TOUPPER uppercases the returned text, and
 * USEADDITIONALDESCRIPTION appends the additional description in parentheses. Each check compares
 * the whole parameter string with one constant, so a single call honours only one keyword.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OMS.Domain.Extensions;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;

namespace OMS.View.Core.Converters
{
    [ValueConversion(typeof(Enum), typeof(string))]
    public class EnumValueToString : IValueConverter
    {
        private const string DoNotUseName = "DONOTUSENAME";
        private const string UseAdditionalDescription = "USEADDITIONALDESCRIPTION";
        private const string ToUpper = "TOUPPER";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum enumObj))
            {
                return null;
            }

            var parameterString = parameter as string;
            // Unless the parameter is DONOTUSENAME in any case, the name is tried first and a
            // non-empty name returns here, so USEADDITIONALDESCRIPTION only takes effect for
            // values whose name is empty.
            if (string.IsNullOrEmpty(parameterString) || !parameterString.Equals(DoNotUseName, StringComparison.OrdinalIgnoreCase))
            {
                var longName = AttributeHelper.GetName(enumObj);
                if (parameterString != null && parameterString.ToUpperInvariant() == ToUpper)
                {
                    longName = longName.ToUpper();
                }

                if (!string.IsNullOrEmpty(longName))
                {
                    return longName;
                }
            }

            var description = OMS.Shared.Common.Extensions.EnumExtensions.GetEnumDescription(enumObj);
            if (parameterString != null)
            {
                if (parameterString.ToUpperInvariant() == UseAdditionalDescription)
                {
                    var additionalDescription = OMS.Domain.Extensions.EnumExtensions.GetEnumAdditionalDescription(enumObj);
                    // For example, description "Box" and additional description "large" give "Box
                    // (large)".
                    description = $"{description} ({additionalDescription})";
                }

                if (parameterString.ToUpperInvariant() == ToUpper)
                {
                    description = description.ToUpper();
                }
            }

            return description;
        }

        /// <summary>
        /// Conversion is one-way: any value coming back yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
