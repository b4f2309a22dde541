using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Interaction logic for PosWillBeImplementedSoonDialog.xaml
/// </summary>
public partial class PosWillBeImplementedSoonDialog : BaseDialogContent<object>
{
    /// <summary>
    /// Placeholder dialog with no parameter: it tells that the action will be implemented soon.
    /// </summary>
    public PosWillBeImplementedSoonDialog()
    {
        InitializeComponent();
    }

    private void OkButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
    {
        DialogContainer.SetResult(null);
    }
}
