using System.Windows.Controls;

namespace OMS.UserControls.Crm.DetailedPanels;

/// <summary>
/// Price sheets of the chosen brand and customers, loaded into the brand overview.
/// </summary>
public partial class CrmViewPriceSheetsPanel : UserControl
{
    public CrmViewPriceSheetsPanel()
    {
        InitializeComponent();
    }
}
