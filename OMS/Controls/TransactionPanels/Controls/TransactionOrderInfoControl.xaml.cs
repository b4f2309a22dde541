using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for TransactionOrderInfoControl.xaml
/// </summary>
public partial class TransactionOrderInfoControl : UserControl
{
    public TransactionOrderInfoControl()
    {
        // InitializeComponent loads the XAML layout before any order field is shown.
        InitializeComponent();
    }
}
