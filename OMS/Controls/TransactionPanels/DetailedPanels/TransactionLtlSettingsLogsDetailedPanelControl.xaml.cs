/*
 * Code-behind for a WPF user control whose constructor builds its element tree from the paired
 * XAML markup.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.DetailedPanels;

/// <summary>
/// Interaction logic for TransactionLtlSettingsLogsDetailedPanelControl.xaml
/// </summary>
public partial class TransactionLtlSettingsLogsDetailedPanelControl : UserControl
{
    public TransactionLtlSettingsLogsDetailedPanelControl()
    {
        InitializeComponent();
    }
}
