/*
 * Limits a TextBox to a number of lines, a number of characters per line, or both; each limit
 * applies only when it is positive. Lines are counted by splitting Text on Environment.NewLine.
 * Enter is blocked at the line limit, and typing is blocked while the caret's line is full. After
 * any change, a line overflow is undone and overlong lines are rebuilt with
 * StringHelper.SplitToSrt.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Xaml.Behaviors;
using OMS.Shared.Common.Helpers;

namespace OMS.View.Core.Behaviors
{
    public class LineBreakLimitingBehavior : Behavior<TextBox>
    {
        public int TextBoxMaxAllowedLines { get; set; }

        public int TextBoxMaxSymbolsInLine { get; set; }

        protected override void OnAttached()
        {
            // The limits are read once here. If both are zero or negative when the behavior
            // attaches, no handler is hooked, and setting them later has no effect.
            if (TextBoxMaxAllowedLines > 0 || TextBoxMaxSymbolsInLine > 0)
            {
                AssociatedObject.TextChanged += OnTextBoxTextChanged;
                AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
                AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            }

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.TextChanged -= OnTextBoxTextChanged;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;

            base.OnDetaching();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            //When "Enter" is pressed and the number of lines has reached the max allowed lines, cancel the event.
            if (e.Key == Key.Enter)
            {
                // Empty text gives one line, and "a\r\nb" on Windows gives two. With a limit of 3,
                // text that already holds two newlines has 3 lines, so Enter is swallowed.
                var lines = ((TextBox)sender).Text.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
                var numberOfLines = lines.Length;

                if (TextBoxMaxAllowedLines > 0 && numberOfLines >= TextBoxMaxAllowedLines)
                {
                    e.Handled = true;
                }
            }
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            var lines = textBox.Text.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
            var numberOfLines = lines.Length;

            // This catches overflow that does not come from Enter, such as a multi-line paste. The
            // Undo is queued at Input priority so it runs after the current change has finished,
            // not inside it.
            if (TextBoxMaxAllowedLines > 0 && numberOfLines > TextBoxMaxAllowedLines)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new System.Action(() => textBox.Undo()));
            }

            if (TextBoxMaxSymbolsInLine > 0 && lines.Any(x => x.Length > TextBoxMaxSymbolsInLine))
            {
                // Any line longer than the limit causes the whole text to be replaced by
                // SplitToSrt's result for that limit. Setting Text raises TextChanged again, and
                // the caret is moved to the end.
                textBox.Text = StringHelper.SplitToSrt(textBox.Text, TextBoxMaxSymbolsInLine);
                textBox.CaretIndex = textBox.Text?.Length ?? 0;
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = (TextBox)sender;
            var lines = textBox.Text.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);

            // While any line is already over the limit, all typed input is refused.
            if (TextBoxMaxSymbolsInLine > 0 && lines.Any(x => x.Length > TextBoxMaxSymbolsInLine))
            {
                e.Handled = true;
                return;
            }

            var currentLine = textBox.GetLineIndexFromCharacterIndex(textBox.CaretIndex);
            // Input is refused when the caret's line holds exactly the limit. For example, with a
            // limit of 10, a 10-character line takes no more characters.
            if (TextBoxMaxSymbolsInLine > 0 && lines[currentLine].Length == TextBoxMaxSymbolsInLine)
            {
                e.Handled = true;
            }
        }
    }
}
