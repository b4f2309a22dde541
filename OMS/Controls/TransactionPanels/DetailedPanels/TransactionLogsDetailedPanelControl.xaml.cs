/*
 * Code-behind for a WPF user control that adds no logic and only loads its XAML markup.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.DetailedPanels;

/// <summary>
/// Interaction logic for TransactionLogsDetailedPanelControl.xaml
/// </summary>
public partial class TransactionLogsDetailedPanelControl : UserControl
{
    public TransactionLogsDetailedPanelControl()
    {
        InitializeComponent();
    }
}
