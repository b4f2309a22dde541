/*
 * Code-behind for a dialog whose number box accepts only digits and is reset to 1 whenever it is
 * left empty or at zero.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosItemPrintLabelDialog : BaseDialogContent<object>
{
    public PosItemPrintLabelDialog()
    {
        InitializeComponent();
    }

    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("[^0-9]+");
        // Typed text that contains any non-digit is marked handled and so rejected. For example,
        // "7" passes, but "-" or "a" never reaches the box.
        e.Handled = regex.IsMatch(e.Text);
    }
    
    private void NumberTextBox_OnKeyUp(object sender, KeyEventArgs e)
    {
        // This runs after each key release. If deleting the last digit leaves "", or the box holds
        // exactly "0", the text becomes "1" and the caret is placed after it.
        if (NumberTextBox.Text is "0" or "" or null)
        {
            NumberTextBox.Text = "1";
            NumberTextBox.CaretIndex = 1;
        }
    }
}
