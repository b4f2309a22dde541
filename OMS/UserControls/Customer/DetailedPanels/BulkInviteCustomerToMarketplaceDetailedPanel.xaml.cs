using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// Bulk marketplace invitations panel, loaded into the customer list.
/// </summary>
public partial class BulkInviteCustomerToMarketplaceDetailedPanel : UserControl
{
    public BulkInviteCustomerToMarketplaceDetailedPanel()
    {
        InitializeComponent();
    }
}
