/*
 * Turns a ResultStatus into one of three settable DrawingBrush instances for one-way bindings.
 * Success and Failed each get their own brush, and every other status gets None.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters.BrushConverters
{
    [ValueConversion(typeof(OMS.Shared.Common.Enums.WorkOrder.WorkOrderTaskStatus), typeof(DrawingBrush))]
    public class ResultStatusBrushConverter : IValueConverter
    {
        public DrawingBrush None { get; set; }

        public DrawingBrush Failed { get; set; }

        public DrawingBrush Success { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields null rather than the None brush, so the target receives no brush
            // at all.
            if (value is null)
            {
                return null;
            }

            switch ((ResultStatus)value)
            {
                case ResultStatus.Success:
                    return Success;
                case ResultStatus.Failed:
                    return Failed;
                default:
                    return None;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
