using System.Windows.Controls;

namespace OMS.UserControls.CustomerCredit.DetailedPanels;

/// <summary>
/// Chooses the cost source of a customer credit line, loaded into the customer credit editor.
/// </summary>
public partial class CostSourceSelectionPanel : UserControl
{
    public CostSourceSelectionPanel()
    {
        InitializeComponent();
    }
}
