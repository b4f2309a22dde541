using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Asks whether the selected orders are sent by SMS or by e-mail; closes with the way chosen, or
/// null when cancelled.
/// </summary>
public partial class PosBulkSendSelectionDialog : BaseDialogContent<object>
{
    public PosBulkSendSelectionDialog()
    {
        InitializeComponent();
    }
}
