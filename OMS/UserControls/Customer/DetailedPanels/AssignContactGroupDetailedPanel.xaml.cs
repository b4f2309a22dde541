using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// Assigns contact groups to the chosen contact cards, loaded into the customer editor.
/// </summary>
public partial class AssignContactGroupDetailedPanel : UserControl
{
    public AssignContactGroupDetailedPanel()
    {
        InitializeComponent();
    }
}
