using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// The customer's transactions at the point of sale, with statement print, payments, notes and
/// receipt prints.
/// </summary>
public partial class PosCustomerCenterDialog : BaseDialogContent<object>
{
    public PosCustomerCenterDialog()
    {
        InitializeComponent();
    }
}
