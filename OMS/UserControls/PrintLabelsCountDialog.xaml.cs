/*
 * Dialog code-behind with an object result whose text input handler lets only digits through.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls;

public partial class PrintLabelsCountDialog : BaseDialogContent<object>
{
    public PrintLabelsCountDialog()
    {
        InitializeComponent();
    }

    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("[^0-9]+");
        // Marking the event handled drops the typed text.
        e.Handled = regex.IsMatch(e.Text);
    }
}
