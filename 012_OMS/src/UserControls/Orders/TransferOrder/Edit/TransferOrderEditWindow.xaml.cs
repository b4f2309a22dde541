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
}
