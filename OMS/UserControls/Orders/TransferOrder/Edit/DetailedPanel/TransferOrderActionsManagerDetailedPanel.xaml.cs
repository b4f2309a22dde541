/*
 * Code-behind for a panel control that does nothing beyond loading its XAML content in the
 * constructor.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.TransferOrder.Edit.DetailedPanel;

/// <summary>
/// Interaction logic for TransferOrderActionsManagerDetailedPanel.xaml
/// </summary>
public partial class TransferOrderActionsManagerDetailedPanel : UserControl
{
    public TransferOrderActionsManagerDetailedPanel()
    {
        InitializeComponent();
    }
}
