/*
 * Lets an element inside a popup close that popup when pressed. ClosePopupOnClick attaches a
 * PreviewMouseDown handler, and ParentPopup names the popup to close; it must be set separately,
 * or the press does nothing.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace OMS.Extensions
{
    public static class PopupChildsExtensions
    {
        public static readonly DependencyProperty ClosePopupOnClickProperty = DependencyProperty.RegisterAttached(
            "ClosePopupOnClick",
            typeof(bool),
            typeof(PopupChildsExtensions),
            new PropertyMetadata(false, OnClosePopupOnClickChanged));
        public static bool GetClosePopupOnClick(UIElement element)
        {
            return (bool)element.GetValue(ClosePopupOnClickProperty);
        }
        public static void SetClosePopupOnClick(UIElement element, bool value)
        {
            element.SetValue(ClosePopupOnClickProperty, value);
        }

        public static readonly DependencyProperty ParentPopupProperty = DependencyProperty.RegisterAttached(
            "ParentPopup",
            typeof(Popup),
            typeof(PopupChildsExtensions),
            new PropertyMetadata(default(Popup)));
        public static Popup GetParentPopup(UIElement element)
        {
            return (Popup)element.GetValue(ParentPopupProperty);
        }
        public static void SetParentPopup(UIElement element, Popup value)
        {
            element.SetValue(ParentPopupProperty, value);
        }

        /// <summary>
        /// The handler is attached only when the flag becomes true and is never detached. Setting
        /// the flag back to false stops the closing because OnMouseDown rechecks it.
        /// </summary>
        private static void OnClosePopupOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool newClosePopupOnClick = (bool)e.NewValue;

            if (newClosePopupOnClick)
            {
                if (d is UIElement element)
                {
                    element.PreviewMouseDown += OnMouseDown;
                }
            }
        }

        /// <summary>
        /// The event is not marked handled, so the element still receives the press. The popup
        /// closes half a second later, after the awaited delay.
        /// </summary>
        private static async void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (sender is UIElement element)
            {
                if (GetClosePopupOnClick(element))
                {
                    Popup popup = GetParentPopup(element);
                    if (popup != null)
                    {
                        await Task.Delay(500);
                        popup.IsOpen = false;
                    }
                }
            }
        }
    }
}
