using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Lists the customers found for a point-of-sale search and lets the cashier pick one or add a new
/// customer.
/// </summary>
public partial class PosCustomerNotFoundDialog : BaseDialogContent<object>
{
    public PosCustomerNotFoundDialog()
    {
        InitializeComponent();
    }
}
