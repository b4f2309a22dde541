/*
 * Keeps spaces out of a text input: typed spaces and the space key are swallowed in the preview
 * stage, and pasted text is stripped of all spaces before it replaces the box's content.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors
{
    public class PreventInputSpacesBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += AssociatedObjectOnPreviewKeyDown;
            AssociatedObject.PreviewTextInput += AssociatedObjectOnPreviewTextInput;
            DataObject.AddPastingHandler(AssociatedObject, OnPaste);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= AssociatedObjectOnPreviewKeyDown;
            AssociatedObject.PreviewTextInput -= AssociatedObjectOnPreviewTextInput;
            DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
        }

        /// <summary>
        /// The default paste is always cancelled. Text data is instead trimmed and stripped of
        /// every space, so " 12 34 " becomes "1234", which replaces the whole text with the caret
        /// at its end. If nothing is left, the box is unchanged. The sender is cast to TextBox, so
        /// the element must be one when text is pasted.
        /// </summary>
        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                var textBox = (TextBox)sender;

                var pasting = System.Convert.ToString(e.DataObject.GetData(DataFormats.Text)).Trim()
                    .Replace(" ", string.Empty);

                if (!string.IsNullOrEmpty(pasting))
                {
                    textBox.Text = pasting;
                    textBox.CaretIndex = pasting.Length;
                }
            }

            e.CancelCommand();
        }

        private static void AssociatedObjectOnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects the whole input chunk when it contains any space; for example, "a b"
            // arriving at once is dropped entirely, not just its space.
            if (e.Text.Any(x => x == ' '))
            {
                e.Handled = true;
            }
        }

        private static void AssociatedObjectOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling the space key in the preview stage stops it before the control acts on it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
