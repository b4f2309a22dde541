using System.Windows.Controls;

namespace OMS.UserControls.CustomerCredit.DetailedPanels;

/// <summary>
/// Customer credit quick view side panel, loaded into the lists and reports that show a credit.
/// </summary>
public partial class CustomerCreditQuickViewDetailedPanel : UserControl
{
    public CustomerCreditQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
