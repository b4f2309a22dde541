using System.Windows.Controls;

namespace OMS.Quoting.UserControls.ComparePricing;

/// <summary>
/// The compare pricing screen's manage-vendors tab: the listed vendors and the vendor search.
/// </summary>
public partial class ManageVendorsControl : UserControl
{
    public ManageVendorsControl()
    {
        InitializeComponent();
    }
}
