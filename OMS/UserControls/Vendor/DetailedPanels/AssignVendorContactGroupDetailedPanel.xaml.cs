using System.Windows.Controls;

namespace OMS.UserControls.Vendor.DetailedPanels;

/// <summary>
/// Assigns contact groups to the chosen vendor contact cards, loaded into the vendor window.
/// </summary>
public partial class AssignVendorContactGroupDetailedPanel : UserControl
{
    public AssignVendorContactGroupDetailedPanel()
    {
        InitializeComponent();
    }
}
