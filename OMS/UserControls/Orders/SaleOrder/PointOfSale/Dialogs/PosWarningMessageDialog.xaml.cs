/*
 * Dialog content for a point-of-sale warning message; the code-behind only loads its XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    /// <summary>
    /// Interaction logic for PosWarningMessageDialog.xaml
    /// </summary>
    public partial class PosWarningMessageDialog : BaseDialogContent<object>
    {
        public PosWarningMessageDialog()
        {
            InitializeComponent();
        }
    }
}
