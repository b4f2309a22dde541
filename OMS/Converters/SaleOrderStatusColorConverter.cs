/*
 * Colors a sale order status indicator. The first SaleOrderStatus among the values picks the color
 * from its enum metadata. An AvlForPicking order with any true bool bound uses a fixed hex value
 * instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.Converters
{
    public class SaleOrderStatusColorConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var saleOrderStatus = values
                .OfType<SaleOrderStatus>()
                .Cast<SaleOrderStatus?>()
                .FirstOrDefault();

            // Binding.DoNothing leaves the target's current value in place until a status arrives.
            if (!saleOrderStatus.HasValue)
                return System.Windows.Data.Binding.DoNothing;

            var isQtyAvailable = values.OfType<bool>().Any(x => x);
            var colorHex = isQtyAvailable && saleOrderStatus == SaleOrderStatus.AvlForPicking
                ? "#4CAF50"
                : saleOrderStatus.Value.GetEnumColor();

            return ToBrush(colorHex);
        }

        /// <summary>
        /// Blank or unparseable color text becomes a transparent brush rather than an exception, so
        /// a status without a color shows nothing.
        /// </summary>
        private Brush ToBrush(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex))
                return Brushes.Transparent;

            try
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex)); // returns SolidColorBrush
            }
            catch
            {
                return Brushes.Transparent;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
