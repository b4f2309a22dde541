using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview.DetailedPanels;

/// <summary>
/// Purchase order history of the chosen offer items, loaded into the inventory overview.
/// </summary>
public partial class CrmInventoryOfferPoHistoryDetailedPanel : UserControl
{
    public CrmInventoryOfferPoHistoryDetailedPanel()
    {
        InitializeComponent();
    }
}
