/*
 * Child control for the customer detail sales report; its only code filters keystrokes in number
 * text boxes.
 */
using System.Windows.Input;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByCustomerDetailReportWindow.xaml
    /// </summary>
    public partial class SalesByCustomerDetailReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByCustomerDetailReportWindow()
        {
            this.InitializeComponent();
        }
        private void TextBoxNumber_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            bool res = false;
            // Digits from either row, Back and Delete set res to true, so the key reaches the box;
            // Enter and every other key end with Handled true and are dropped.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Enter)
            {
                if (e.Key == Key.Enter)
                {
                    e.Handled = true;
                }
                else
                    res = true;
            }

            e.Handled = !res;
            return;
        }
    }
}
