/*
 * Dialog code-behind that cancels typed text unless it is made of digits.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls;

public partial class PrintLabelsCountWithQtyDialog : BaseDialogContent<object>
{
    public PrintLabelsCountWithQtyDialog()
    {
        InitializeComponent();
    }

    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("[^0-9]+");
        // Text with any character outside 0-9 is marked handled and dropped, while empty text
        // passes.
        e.Handled = regex.IsMatch(e.Text);
    }
}
