using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview.DetailedPanels;

/// <summary>
/// Price sheets sent for the chosen offer, loaded into the inventory overview.
/// </summary>
public partial class CrmInventoryOfferPriceSheetsPanel : UserControl
{
    public CrmInventoryOfferPriceSheetsPanel()
    {
        InitializeComponent();
    }
}
