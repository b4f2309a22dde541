/*
 * Base class for payment panels that are shown inside a Popup. It holds the popup, a close command
 * and a mode as dependency properties. It closes the popup when IsPanelOpen turns false, or when a
 * derived control routes a click to CloseClick. Mode and ClosePanelCommand carry no logic here and
 * are read only by derived controls or bindings.
 */
using OMS.Domain.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OMS.Controls.Payment
{
    public class BasePaymentPartControl : UserControl
    {
        public ICommand ClosePanelCommand
        {
            get => (ICommand)GetValue(ClosePanelCommandProperty); 
            set => SetValue(ClosePanelCommandProperty, value);
        }

        public ControlMode Mode
        {
            get => (ControlMode)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        public Popup ParentPopup
        {
            get => (Popup)GetValue(ParentPopupProperty);
            set => SetValue(ParentPopupProperty, value);
        }

        public static readonly DependencyProperty ClosePanelCommandProperty = DependencyProperty.Register("ClosePanelCommand", typeof(ICommand),
            typeof(BasePaymentPartControl),
            new PropertyMetadata(default(ICommand)));

        public static readonly DependencyProperty ParentPopupProperty = DependencyProperty.Register("ParentPopup", typeof(Popup),
            typeof(BasePaymentPartControl),
            new PropertyMetadata(default(Popup)));

        /// <summary>
        /// WPF calls the change callback only when the value actually changes. Because the default
        /// is false, the callback first closes the popup after IsPanelOpen has been true and then
        /// returns to false.
        /// </summary>
        public static readonly DependencyProperty IsPanelOpenProperty = DependencyProperty.Register("IsPanelOpen", typeof(bool),
            typeof(BasePaymentPartControl),
            new PropertyMetadata(false, IsPanelOpenChanged));

        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(ControlMode),
            typeof(BasePaymentPartControl),
            new PropertyMetadata(default(ControlMode)));

        public bool IsPanelOpen
        {
            get => (bool)GetValue(IsPanelOpenProperty);
            set => SetValue(IsPanelOpenProperty, value);
        }

        /// <summary>
        /// This is protected so derived XAML can wire a button to it, and it does nothing when no
        /// popup has been assigned.
        /// </summary>
        protected void CloseClick(object sender, RoutedEventArgs args)
        {
            if (ParentPopup != null)
                ParentPopup.IsOpen = false;
        }

        /// <summary>
        /// Only the change from true to false acts here, so opening the panel does not open the
        /// popup. The as-cast and null check make the call a no-op when no popup is set.
        /// </summary>
        private static void IsPanelOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                var control = d as BasePaymentPartControl;
                if (control?.ParentPopup != null)
                    control.ParentPopup.IsOpen = false;
            }
        }
    }
}
