using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for TransactionLogsControl.xaml
/// </summary>
public partial class TransactionLogsControl : UserControl
{
    public TransactionLogsControl()
    {
        // InitializeComponent loads the XAML layout for the log list.
        InitializeComponent();
    }
}
