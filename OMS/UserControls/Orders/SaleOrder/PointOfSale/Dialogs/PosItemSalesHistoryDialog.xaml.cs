/*
 * Code-behind for a dialog with no logic beyond loading its XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosItemSalesHistoryDialog : BaseDialogContent<object>
{
    public PosItemSalesHistoryDialog()
    {
        InitializeComponent();
    }
}
