/*
 * Attached IsFocused lets a binding drive keyboard focus. True focuses the element, waiting for
 * Loaded if it isn't loaded yet. False clears both the logical focus of the element's focus scope
 * and keyboard focus. Focusing goes through the application dispatcher at Input priority.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using OMS.Controls;
using OMS.View.Core.Controls.AutoComplete;

namespace OMS.Extensions
{
    public static class FocusExtension
    {
        public static readonly DependencyProperty IsFocusedProperty =
                DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusExtension),
                                    new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uie = (UIElement)d;

            // A true value on an element that already has focus leaves focus as it is.
            if ((bool)e.NewValue && !uie.IsFocused)
            {
                // An element that isn't loaded can't take focus, so a one-shot Loaded handler
                // waits for it. The handler checks IsFocused again, since the bound value may have
                // turned false in the meantime.
                if (uie is FrameworkElement element && !element.IsLoaded)
                {
                    void Handler(object sender, RoutedEventArgs args)
                    {
                        element.Loaded -= Handler;
                        if (GetIsFocused(element) && !element.IsFocused)
                        {
                            ApplyFocus(element);
                        }
                    }

                    element.Loaded += Handler;
                }
                else
                {
                    ApplyFocus(uie);
                }
            }
            else if (!(bool)e.NewValue)
            {
                // Clearing the scope's focused element as well as keyboard focus stops the scope
                // from handing logical focus back to this element when the scope becomes active
                // again.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(uie), null);
                Keyboard.ClearFocus();
            }
        }

        private static void ApplyFocus(UIElement uie)
        {
            // An AutoComplete is handled here only once its search box exists.
            if (uie is AutoComplete element && element.TbxSearch != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Input, new System.Action(delegate
                {
                    element.Focus();
                    Keyboard.Focus(element);
                }));
            }

            // A BindablePasswordBox gets its own branch; anything that isn't one is focused by the
            // else branch.
            if (uie is BindablePasswordBox box)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Input, new System.Action(delegate
                {
                    box.Focus();
                    Keyboard.Focus(box);
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Input, new System.Action(delegate
                {
                    uie.Focus();
                    Keyboard.Focus(uie);
                }));
            }
        }
    }
}
