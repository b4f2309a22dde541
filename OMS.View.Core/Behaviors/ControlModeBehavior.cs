/*
 * Switches the associated element's Style between DefaultStyle and TouchStyle according to Mode.
 * The choice is made on attach and again whenever Mode changes. Changing DefaultStyle or
 * TouchStyle on its own re-applies nothing.
 */
using Microsoft.Xaml.Behaviors;
using OMS.Domain.Enums;
using System.Windows;

namespace OMS.View.Core.Behaviors
{
    public class ControlModeBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register(nameof(Mode), typeof(ControlMode),
            typeof(ControlModeBehavior), new PropertyMetadata(ControlMode.Default, OnControlModeChanged));

        public static readonly DependencyProperty DefaultStyleProperty =
            DependencyProperty.Register(nameof(DefaultStyle), typeof(Style),
            typeof(ControlModeBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty TouchStyleProperty =
            DependencyProperty.Register(nameof(TouchStyle), typeof(Style),
            typeof(ControlModeBehavior), new PropertyMetadata(null));

        public ControlMode Mode
        {
            get => (ControlMode)GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        public Style DefaultStyle
        {
            get => (Style)GetValue(DefaultStyleProperty);
            set => SetValue(DefaultStyleProperty, value);
        }

        public Style TouchStyle
        {
            get => (Style)GetValue(TouchStyleProperty);
            set => SetValue(TouchStyleProperty, value);
        }

        private static void OnControlModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ControlModeBehavior)?.ChangeStyle();
        }

        /// <summary>
        /// A style is applied only when its TargetType equals the element's exact runtime type, so
        /// a style targeting a base class is skipped. In Touch mode, a TouchStyle that does not
        /// match falls through to DefaultStyle. When neither matches, the current Style is left in
        /// place. Example: a TextBox whose TouchStyle targets Control gets DefaultStyle if that
        /// style targets TextBox.
        /// </summary>
        private void ChangeStyle()
        {
            // Mode can be set from XAML before attachment, in which case OnAttached applies the
            // style later.
            if (AssociatedObject == null)
                return;

            if (Mode == ControlMode.Touch && AssociatedObject.GetType() == TouchStyle.TargetType)
            {
                AssociatedObject.Style = TouchStyle;
            }
            else if (AssociatedObject.GetType() == DefaultStyle.TargetType)
            {
                AssociatedObject.Style = DefaultStyle;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            ChangeStyle();
        }
    }
}
