/*
 * Code-behind for a dialog that does nothing beyond loading its XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosItemInventoryDialog : BaseDialogContent<object>
{
    public PosItemInventoryDialog()
    {
        InitializeComponent();
    }
}
