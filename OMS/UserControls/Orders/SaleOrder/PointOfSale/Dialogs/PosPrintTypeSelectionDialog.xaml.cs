/*
 * Code-behind for print type selection; its number box accepts only digits and falls back to 1
 * when left empty or zero.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosPrintTypeSelectionDialog
    {
        public PosPrintTypeSelectionDialog()
        {
            InitializeComponent();
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Rejects any composed text containing a non-digit: "7" passes, "-" or "a" is blocked.
            e.Handled = regex.IsMatch(e.Text);
        }

        private void NumberTextBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Checked on every key release, so clearing the box or typing "0" immediately becomes
            // "1" with the caret after it.
            if(NumberTextBox.Text == "0" || string.IsNullOrEmpty(NumberTextBox.Text))
            {
                NumberTextBox.Text = "1";
                NumberTextBox.CaretIndex = 1;
            }
        }
    }
}
