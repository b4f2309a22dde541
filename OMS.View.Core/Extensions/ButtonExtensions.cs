/*
 * Attached properties that carry extra display data for a button: a mark flag and an icon's
 * geometry, brush, width and height. None has a change callback, so setting one changes nothing on
 * screen until a style, template or binding reads it.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace OMS.View.Core.Extensions;

public static class ButtonExtensions
{
    public static readonly DependencyProperty IsMarkedProperty = DependencyProperty.RegisterAttached(
        "IsMarked", typeof(bool), typeof(ButtonExtensions), new PropertyMetadata(false));

    /// <summary>
    /// Only this setter is an extension method, so code can write element.SetIsMarked(true); XAML
    /// finds the Get/Set pair by name either way.
    /// </summary>
    public static void SetIsMarked(this UIElement element, Boolean value)
    {
        element.SetValue(IsMarkedProperty, value);
    }

    public static Boolean GetIsMarked(UIElement element)
    {
        return (Boolean)element.GetValue(IsMarkedProperty);
    }

    /// <summary>
    /// Defaults to null, meaning no icon geometry.
    /// </summary>
    public static readonly DependencyProperty IconDataProperty = DependencyProperty.RegisterAttached(
        "IconData", typeof(Geometry), typeof(ButtonExtensions), new PropertyMetadata(default(Geometry)));

    public static void SetIconData(UIElement element, Geometry value)
    {
        element.SetValue(IconDataProperty, value);
    }

    public static Geometry GetIconData(UIElement element)
    {
        return (Geometry)element.GetValue(IconDataProperty);
    }

    /// <summary>
    /// Typed as SolidColorBrush, so a gradient or other brush is rejected by both the setter and
    /// SetValue.
    /// </summary>
    public static readonly DependencyProperty IconBrushProperty = DependencyProperty.RegisterAttached(
        "IconBrush", typeof(SolidColorBrush), typeof(ButtonExtensions), new PropertyMetadata(default(SolidColorBrush)));

    public static void SetIconBrush(UIElement element, SolidColorBrush value)
    {
        element.SetValue(IconBrushProperty, value);
    }

    public static SolidColorBrush GetIconBrush(UIElement element)
    {
        return (SolidColorBrush)element.GetValue(IconBrushProperty);
    }

    /// <summary>
    /// Both icon sizes default to 0.0 rather than NaN, so an unset size bound to Width or Height
    /// gives zero, not automatic sizing.
    /// </summary>
    public static readonly DependencyProperty IconWidthProperty = DependencyProperty.RegisterAttached(
        "IconWidth", typeof(double), typeof(ButtonExtensions), new PropertyMetadata(0.0));

    public static void SetIconWidth(UIElement element, double value)
    {
        element.SetValue(IconWidthProperty, value);
    }

    public static double GetIconWidth(UIElement element)
    {
        return (double)element.GetValue(IconWidthProperty);
    }

    public static readonly DependencyProperty IconHeightProperty = DependencyProperty.RegisterAttached(
        "IconHeight", typeof(double), typeof(ButtonExtensions), new PropertyMetadata(0.0));

    public static void SetIconHeight(UIElement element, double value)
    {
        element.SetValue(IconHeightProperty, value);
    }

    public static double GetIconHeight(UIElement element)
    {
        return (double)element.GetValue(IconHeightProperty);
    }
}
