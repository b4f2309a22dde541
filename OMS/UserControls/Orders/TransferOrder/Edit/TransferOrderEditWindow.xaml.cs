using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.TransferOrder.Edit;

/// <summary>
/// Interaction logic for TransferOrderEditWindow.xaml
/// </summary>
public partial class TransferOrderEditWindow : BaseChildControl
{
    /// <summary>
    /// InitializeComponent loads the XAML; named elements exist only after this call.
    /// </summary>
    public TransferOrderEditWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The scan box hands its text to the view model on Enter only, so a typed prefix adds no line.
    /// </summary>
    private void ScanBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == System.Windows.Input.Key.Enter)
        {
            ((System.Windows.Controls.TextBox)sender).GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateSource();
        }
    }
}
