/*
 * Code-behind for a dialog with an expression text box. Typed input is limited to digits,
 * arithmetic operators, decimal separators and parentheses, and focusing the box moves the caret
 * to its end.
 */
using OMS.View.Core.Controls.Dialog;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for AmountCalculatorDialog.xaml
    /// </summary>
    public partial class AmountCalculatorDialog : BaseDialogContent<object>
    {
        public AmountCalculatorDialog()
        {
            InitializeComponent();
        }

        private void ExpressionTextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is not TextBox textBox)
            {
                return;
            }

            var originalCaretIndex = textBox.SelectionStart;

            // Tests only the characters of this input event, not the text already in the box.
            const string filter = "^[0-9+\\-*/.,()]*$";
            if (!Regex.IsMatch(e.Text, filter))
            {
                // Marking the event handled drops the typed characters.
                e.Handled = true;
                return;
            }

            textBox.SelectionStart = originalCaretIndex;
        }

        private void ExpressionTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Putting the caret after the last character lets new input append to the
                // expression.
                textBox.CaretIndex = textBox.Text.Length;
            }
        }
    }
}
