using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Adds a miscellaneous item to the point-of-sale order for a barcode that was not found, with an
/// optional rate.
/// </summary>
public partial class PosAddMiscItemDialog : BaseDialogContent<object>
{
    public PosAddMiscItemDialog()
    {
        InitializeComponent();
    }
}
