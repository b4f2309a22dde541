using System.Windows.Controls;

namespace OMS.UserControls.Invoice.DetailedPanel;

/// <summary>
/// Interaction logic for InvoiceFreightPanelControl.xaml
/// </summary>
public partial class InvoiceFreightPanelControl : UserControl
{
    /// <summary>
    /// Freight panel; the constructor only loads the markup.
    /// </summary>
    public InvoiceFreightPanelControl()
    {
        InitializeComponent();
    }
}
