using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for CustomerHoldOnControl.xaml
/// </summary>
public partial class CustomerHoldOnControl : UserControl
{
    public CustomerHoldOnControl()
    {
        // InitializeComponent loads the XAML layout; named elements exist only after this call.
        InitializeComponent();
    }
}
