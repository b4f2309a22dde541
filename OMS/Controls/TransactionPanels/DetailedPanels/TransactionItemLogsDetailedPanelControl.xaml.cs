/*
 * Code-behind for a WPF user control; all of its layout and bindings come from the paired XAML
 * file.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.DetailedPanels;

/// <summary>
/// Interaction logic for TransactionItemLogsDetailedPanelControl.xaml
/// </summary>
public partial class TransactionItemLogsDetailedPanelControl : UserControl
{
    public TransactionItemLogsDetailedPanelControl()
    {
        InitializeComponent();
    }
}
