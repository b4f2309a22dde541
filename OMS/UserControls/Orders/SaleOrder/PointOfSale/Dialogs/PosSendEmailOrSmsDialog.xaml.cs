/*
 * Code-behind for the email-or-SMS dialog; it only loads its XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosSendEmailOrSmsDialog
    {
        public PosSendEmailOrSmsDialog()
        {
            InitializeComponent();
        }
    }
}
