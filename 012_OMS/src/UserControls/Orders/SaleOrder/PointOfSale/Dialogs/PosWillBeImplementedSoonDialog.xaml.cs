using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Interaction logic for PosWillBeImplementedSoonDialog.xaml
/// </summary>
public partial class PosWillBeImplementedSoonDialog : BaseDialogContent<object>
{
    /// <summary>
    /// Placeholder dialog with no parameter or code-behind logic.
    /// </summary>
    public PosWillBeImplementedSoonDialog()
    {
        InitializeComponent();
    }
}
