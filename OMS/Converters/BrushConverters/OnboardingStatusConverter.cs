/*
 * Chooses a status DrawingBrush for an onboarding item from four bound values: value type, target,
 * current and warning threshold, in that order. Each value type has its own rule and returns one
 * of the four settable brushes. Any unset binding value or unrecognised type gives None.
 */
using OMS.Models.Shared.Enums.Onboarding;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters.BrushConverters
{
    public class OnboardingStatusConverter : IMultiValueConverter
    {
        public DrawingBrush RedWarning { get; set; }

        public DrawingBrush Warning { get; set; }

        public DrawingBrush Completed { get; set; }

        public DrawingBrush None { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any of the values haven't been set, bail out.
            if (values.Any(x => x == DependencyProperty.UnsetValue))
            {
                return None;
            }

            // The values are unboxed directly, so the binding must supply them in this order and
            // with these types.
            var type = (OnboardingValueType)values[0];
            var targetValue = (long?)values[1];
            var currentValue = (long?)values[2];
            var warningValue = (int?)values[3];

            if (type == OnboardingValueType.Bool)
            {
                if (targetValue is null)
                {
                    return None;
                }

                // Only a target of exactly 1 counts as completed; 0 or any other number gives
                // RedWarning.
                return targetValue == 1 ? Completed : RedWarning;
            }

            if (type == OnboardingValueType.InProgress)
            {
                if (!warningValue.HasValue)
                {
                    return None;
                }

                // Target, not current, is compared with the threshold: target 5 against warning 3
                // gives Warning, and target 3 or a null target gives None.
                if (targetValue > warningValue)
                {
                    return Warning;
                }

                return None;
            }

            if (type == OnboardingValueType.Amount)
            {
                if (currentValue is null)
                {
                    return Warning;
                }


                if (currentValue > 0)
                {
                    // A null, zero or negative target makes a positive current amount red. For
                    // example, current 10 with target 0 gives RedWarning, and with target 4 gives
                    // Warning.
                    if (!(targetValue > 0))
                    {
                        return RedWarning;
                    }

                    return Warning;
                }

                // A current amount of zero or below counts as completed, whatever the target.
                return Completed;
            }

            if (type == OnboardingValueType.Count)
            {
                if (targetValue > 0)
                {
                    return RedWarning;
                }

                // A null or non-positive target counts as completed.
                return Completed;
            }

            return None;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
