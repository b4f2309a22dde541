/*
 * Dialog code-behind that keeps code entry digit-only and, when a toggle is clicked, moves
 * keyboard focus between a plain text box and a password box.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls;

public partial class TwoFactorAuthWindow : BaseDialogContent<object>
{
    public TwoFactorAuthWindow()
    {
        InitializeComponent();
    }

    private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("[^0-9]+");
        e.Handled = regex.IsMatch(e.Text);
    }

    private void ToggleButton_OnClick(object sender, RoutedEventArgs e)
    {
        // A checked toggle focuses CodeTextBox, while an unchecked or null state, or a sender that
        // is not a ToggleButton, falls to CodePasswordBox.
        if ((sender as ToggleButton)?.IsChecked == true)
        {
            CodeTextBox.Focus();
            Keyboard.Focus(CodeTextBox);
        }
        else
        {
            CodePasswordBox.Focus();
            Keyboard.Focus(CodePasswordBox);
        }
    }
}
