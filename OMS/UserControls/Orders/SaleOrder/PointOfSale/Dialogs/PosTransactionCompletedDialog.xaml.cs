/*
 * Dialog shown after a completed transaction whose number text box takes only digits and never
 * stays empty or at zero.
 */
using OMS.View.Core.Controls.Dialog;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosTransactionCompletedDialog : BaseDialogContent<object>
{
    public PosTransactionCompletedDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Text-input handler: setting Handled blocks any typed text with a non-digit, so "7" goes
    /// through and "a" or "-" is rejected.
    /// </summary>
    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        Regex regex = new("[^0-9]+");
        e.Handled = regex.IsMatch(e.Text);
    }

    /// <summary>
    /// Runs after each key: if the box is left empty or at "0", it becomes "1" with the caret after
    /// the digit, so the value stays at least 1.
    /// </summary>
    private void NumberTextBox_OnKeyUp(object sender, KeyEventArgs keyEventArgs)
    {
        if (NumberTextBox.Text == "0" || string.IsNullOrEmpty(NumberTextBox.Text))
        {
            NumberTextBox.Text = "1";
            NumberTextBox.CaretIndex = 1;
        }
    }
}
