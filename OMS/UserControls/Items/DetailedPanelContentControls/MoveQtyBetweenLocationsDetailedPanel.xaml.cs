using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Moves an item's quantity from locations to another location, loaded into the item list.
/// </summary>
public partial class MoveQtyBetweenLocationsDetailedPanel : UserControl
{
    public MoveQtyBetweenLocationsDetailedPanel()
    {
        InitializeComponent();
    }
}
