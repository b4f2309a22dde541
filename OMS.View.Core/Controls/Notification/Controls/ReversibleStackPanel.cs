/*
 * A stack panel that can arrange its children in reverse order without changing the children
 * collection. Measuring is inherited from StackPanel. Only arrangement walks the children
 * backwards when ReverseOrder is set, so the first child ends up last on screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Controls.Notification.Controls
{
    public class ReversibleStackPanel : StackPanel
    {
        public static readonly DependencyProperty ReverseOrderProperty = DependencyProperty.Register(
            nameof(ReverseOrder),
            typeof(bool),
            typeof(ReversibleStackPanel),
            new PropertyMetadata(false));

        public bool ReverseOrder
        {
            get => (bool)GetValue(ReverseOrderProperty);
            set => SetValue(ReverseOrderProperty, value);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var offsetX = 0.0;
            var offsetY = 0.0;
            // With ReverseOrder true and children A, B, C, C is placed at offset 0, then B, then
            // A.
            foreach (var uiElement in ReverseOrder ? InternalChildren.Cast<UIElement>().Reverse() : InternalChildren.Cast<UIElement>())
            {
                Size size;
                if (Orientation == Orientation.Horizontal)
                {
                    // A child gets its desired width along the stack and at least the panel's
                    // height across it, so a 30-high child in a 50-high panel is arranged 50 high.
                    size = new Size(uiElement.DesiredSize.Width, Math.Max(arrangeSize.Height, uiElement.DesiredSize.Height));
                    uiElement.Arrange(new Rect(new Point(offsetX, offsetY), size));
                    offsetX += size.Width;
                }
                else
                {
                    size = new Size(Math.Max(arrangeSize.Width, uiElement.DesiredSize.Width), uiElement.DesiredSize.Height);
                    uiElement.Arrange(new Rect(new Point(offsetX, offsetY), size));
                    offsetY += size.Height;
                }
            }

            return Orientation != Orientation.Horizontal ? new Size(arrangeSize.Width, offsetY) : new Size(offsetX, arrangeSize.Height);
        }
    }
}
