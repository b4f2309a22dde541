#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice.Tabs;

/// <summary>
///     Interaction logic for InvoiceCostTab.xaml
/// </summary>
public partial class InvoiceCostTab
{
    /// <summary>
    /// Only loads the XAML; created lazily when its tab is first selected.
    /// </summary>
    public InvoiceCostTab()
    {
        InitializeComponent();
    }
}
