using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// A customer's hold history, and the reason of a new hold, loaded into the customer editor.
/// </summary>
public partial class CustomerHoldHistoryDetailedPanel : UserControl
{
    public CustomerHoldHistoryDetailedPanel()
    {
        InitializeComponent();
    }
}
