using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.TransferOrder.List;

/// <summary>
/// Interaction logic for TransferOrderListControl.xaml
/// </summary>
public partial class TransferOrderListControl : BaseChildControl
{
    /// <summary>
    /// InitializeComponent builds the XAML tree; named elements are null before it.
    /// </summary>
    public TransferOrderListControl()
    {
        InitializeComponent();
    }
}
