using System.Windows.Controls;

namespace OMS.Quoting.UserControls.ComparePricing;

/// <summary>
/// The compare pricing screen's select-vendors tab: a tick per listed vendor and Save.
/// </summary>
public partial class SelectVendorsControl : UserControl
{
    public SelectVendorsControl()
    {
        InitializeComponent();
    }
}
