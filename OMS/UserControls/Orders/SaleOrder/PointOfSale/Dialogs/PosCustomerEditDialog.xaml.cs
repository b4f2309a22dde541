using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// The point of sale's customer edit dialog (PointOfSaleCustomerEditDialogViewModel).
/// </summary>
public partial class PosCustomerEditDialog : BaseDialogContent<object>
{
    public PosCustomerEditDialog()
    {
        InitializeComponent();
    }
}
