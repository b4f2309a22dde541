/*
 * Caps a TextBlock's height at MaxLines lines through the attached MaxLines property. When no
 * explicit LineHeight is set and the block has not loaded yet, the calculation waits for Loaded.
 * The height is computed from LineHeight, or from FontSize times the font family's LineSpacing,
 * plus vertical margin and padding.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Extensions
{
    public class TextBlockExtension
    {
        public static readonly DependencyProperty MaxLinesProperty = DependencyProperty.RegisterAttached(
            "MaxLines",
            typeof(int),
            typeof(TextBlockExtension),
            new PropertyMetadata(0, OnMaxLinesChanged));

        public static int GetMaxLines(DependencyObject element)
        {
            return (int)element.GetValue(MaxLinesProperty);
        }

        public static void SetMaxLines(DependencyObject element, int value)
        {
            element.SetValue(MaxLinesProperty, value);
        }

        private static void OnMaxLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlock element)
            {
                // Removing before adding keeps one Loaded subscription. The Loaded handler reads
                // MaxLines again, so it uses the latest value.
                if (Double.IsNaN(element.LineHeight) && !element.IsLoaded)
                {
                    element.Loaded -= ElementOnLoaded;
                    element.Loaded += ElementOnLoaded;
                    return;
                }

                CalculateMaxHeight(element, (int)e.NewValue);
            }
        }

        private static void ElementOnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBlock element)
            {
                CalculateMaxHeight(element, GetMaxLines(element));
            }
        }

        /// <summary>
        /// For example, FontSize 12 with LineSpacing 1.25 gives a line height of 15. Two lines with
        /// a top and bottom margin of 4 each and no padding give a MaxHeight of 38. A MaxLines of 0
        /// makes MaxHeight equal to the margin and padding alone.
        /// </summary>
        private static void CalculateMaxHeight(TextBlock element, int maxLines)
        {
            var z = element.Margin.Top + element.Margin.Bottom + element.Padding.Bottom + element.Padding.Top;
            var lineHeight = Double.IsNaN(element.LineHeight) ? Math.Ceiling(element.FontSize * element.FontFamily.LineSpacing) : element.LineHeight;
            element.MaxHeight = lineHeight * maxLines + z;
        }
    }
}
