/*
 * Picks a SolidColorBrush for a UserTaskStatus. Completed and PastDue map to their own brushes,
 * and every other status falls through to Default. Conversion is one-way, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Converters.BrushConverters;

[ValueConversion(typeof(UserTaskStatus), typeof(DrawingBrush))]
public class UserTaskStatusToBrushConverter : IValueConverter
{

    #region Properties

    public SolidColorBrush Overdue { get; set; }

    public SolidColorBrush Completed { get; set; }

    public SolidColorBrush Default { get; set; }

    #endregion

    #region Convert

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value is unboxed straight to UserTaskStatus, so it must arrive as that enum type.
        switch ((UserTaskStatus)value)
        {
            case UserTaskStatus.Completed:
                return Completed;
            case UserTaskStatus.PastDue:
                // PastDue uses the brush exposed under the name Overdue.
                return Overdue;
            case UserTaskStatus.Null:
            // Every state except Completed and PastDue shares the default brush.
            case UserTaskStatus.Active:
            default:
                return Default;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    #endregion
}
