/*
 * Maps a price level to one of four brushes supplied by the caller. Every level other than A, B
 * and C uses the custom brush.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OMS.Converters
{
    public class PriceLevelRateConverter : IValueConverter
    {
        /// <summary>
        /// Brushes are set where the converter is declared. If one is left unset, its level returns
        /// null.
        /// </summary>
        public DrawingBrush PriceLevelABrush { get; set; }
        public DrawingBrush PriceLevelBBrush { get; set; }
        public DrawingBrush PriceLevelCBrush { get; set; }
        public DrawingBrush PriceLevelCustomBrush { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-PriceLevelType value makes this cast throw instead of falling back to
            // the custom brush.
            var priceLevelType = (PriceLevelType)value;

            switch (priceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    return PriceLevelABrush;
                case PriceLevelType.PriceLevelB:
                    return PriceLevelBBrush;
                case PriceLevelType.PriceLevelC:
                    return PriceLevelCBrush;
                default:
                    return PriceLevelCustomBrush;
            }
        }
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
