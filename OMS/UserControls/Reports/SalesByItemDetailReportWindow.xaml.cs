/*
 * Child control for the item detail sales report, tagged with the SalesByItemDetailReport role;
 * its only code filters keys typed into number boxes.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows.Input;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByItemDetailReportWindow.xaml
    /// </summary>
    [RoleAccess(new UserRoles[] { UserRoles.SalesByItemDetailReport })]
    public partial class SalesByItemDetailReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByItemDetailReportWindow()
        {
            this.InitializeComponent();
        }

        private void TextBoxNumber_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            bool res = false;
            // NumPad5 sets res to true, so Handled ends false and the digit is typed; Enter or a
            // letter key leaves res false, so Handled ends true and the key is dropped.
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
