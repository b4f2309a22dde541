/*
 * Restricts a control to digit input through the attached IsEnabled property. Setting it true
 * hooks static handlers that refuse typed text containing non-digits, swallow the Space key, and
 * take over pasting. Setting it false unhooks them. Because everything is driven by the property
 * callback, the property works without the behavior being attached. OnDetaching only removes the
 * same handlers from AssociatedObject.
 */
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Text.RegularExpressions;

namespace OMS.View.Core.Behaviors
{
    public class NumberOnlyBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled",
            typeof(bool),
            typeof(NumberOnlyBehavior),
            new UIPropertyMetadata(false, OnValueChanged));

        public static bool GetIsEnabled(Control o)
        {
            return (bool)o.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(Control o, bool value)
        {
            o.SetValue(IsEnabledProperty, value);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -=  OnTextInput;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
            base.OnDetaching();
        }

        private static void OnValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var control = dependencyObject as Control;

            if (control == null) return;

            // Hooks are added on true and removed on false, so turning the property off undoes
            // what turning it on did.
            if ((bool)e.NewValue)
            {
                control.PreviewTextInput += OnTextInput;
                control.PreviewKeyDown += OnPreviewKeyDown;
                DataObject.AddPastingHandler(control, OnPaste);
            }
            else
            {
                control.PreviewTextInput -= OnTextInput;
                control.PreviewKeyDown -= OnPreviewKeyDown;
                DataObject.RemovePastingHandler(control, OnPaste);
            }
        }

        private static void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any non-digit anywhere in the composed text rejects all of it. char.IsDigit accepts
            // any Unicode decimal digit, not only 0-9.
            if (e.Text.Any(c => !char.IsDigit(c)))
            {
                e.Handled = true;
            }
        }

        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is refused at the key level as well as through the text input check.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Only text data is handled. Other formats fall through to the cancel below.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                var textBox = sender as TextBox;

                var clipBoardText = Convert.ToString(e.DataObject.GetData(DataFormats.Text)).Trim();
                // Keeps only ASCII digits, e.g. " 12-34.5 " becomes "12345".
                var validClipBoardText = Regex.Replace(clipBoardText, "[^0-9]", "");

                // The digits replace the whole Text rather than being inserted at the caret. For
                // example, with "99" in the box, pasting "1-2" leaves "12". Only a TextBox sender
                // is changed, and a paste with no digits leaves the text as it was.
                if (textBox != null && !string.IsNullOrEmpty(validClipBoardText))
                    textBox.Text = validClipBoardText;
            }

            // The default paste is always cancelled, so only the filtered assignment above can
            // change the text.
            e.CancelCommand();
        }
    }
}
