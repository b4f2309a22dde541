/*
 * Maps a store type enum value to one of the brushes set on the converter, so a view can show a
 * per-store image for a bound channel. Each enum member handled here has its own brush property,
 * filled in where the converter is declared. Any value not listed falls back to the None brush.
 * Conversion is one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Media;

using OMS.Shared.Common.Enums;

namespace OMS.Converters.BrushConverters;

public class ECommerceStoreTypeConverter : System.Windows.Data.IValueConverter
{
    public DrawingBrush Amazon { get; set; }

    public DrawingBrush Ebay { get; set; }

    public DrawingBrush HomeDepot { get; set; }

    public DrawingBrush Pelvevex { get; set; }

    public DrawingBrush Macys { get; set; }

    public DrawingBrush OverStock { get; set; }

    public DrawingBrush Shopify { get; set; }

    public DrawingBrush Walmart { get; set; }

    public DrawingBrush WooCommerce { get; set; }

    public DrawingBrush None { get; set; }

    public DrawingBrush Zoro { get; set; }

    public DrawingBrush Wayfair { get; set; }

    /// <summary>
    /// The value is unboxed straight to ECommerceChannelStoreType, so a bound value of another
    /// type, or null, makes the cast throw instead of reaching the default branch. A brush property
    /// left unset makes this return null.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch ((ECommerceChannelStoreType)value)
        {
            case ECommerceChannelStoreType.Amazon:
                return Amazon;

            case ECommerceChannelStoreType.Ebay:
                return Ebay;

            case ECommerceChannelStoreType.Walmart:
                return Walmart;

            case ECommerceChannelStoreType.WooCommerce:
                return WooCommerce;

            case ECommerceChannelStoreType.Shopify:
                return Shopify;

            case ECommerceChannelStoreType.HomeDepot:
                return HomeDepot;

            case ECommerceChannelStoreType.Macys:
                return Macys;

            case ECommerceChannelStoreType.Pelvevex:
                return Pelvevex;

            case ECommerceChannelStoreType.OverStock:
                return OverStock;

            case ECommerceChannelStoreType.Zoro:
                return Zoro;

            case ECommerceChannelStoreType.Wayfair:
                return Wayfair;

            // Enum values that have no case here also land on this branch and show the None brush.
            case ECommerceChannelStoreType.None:
            default:
                return None;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
