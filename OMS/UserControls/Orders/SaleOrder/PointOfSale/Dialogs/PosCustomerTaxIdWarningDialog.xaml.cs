using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Asks for the tax id of a customer that has none; closes with the id entered, or null when
/// cancelled.
/// </summary>
public partial class PosCustomerTaxIdWarningDialog : BaseDialogContent<object>
{
    public PosCustomerTaxIdWarningDialog()
    {
        InitializeComponent();
    }
}
