using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Sends the chosen orders' e-mails or SMS messages at the point of sale; the orders come in under
/// the "InputModel" view parameter.
/// </summary>
public partial class PosBulkSendEmailOrSmsDialog : BaseDialogContent<object>
{
    public PosBulkSendEmailOrSmsDialog()
    {
        InitializeComponent();
    }
}
