using System.Windows.Controls;

namespace OMS.UserControls.CustomerCredit.DetailedPanels;

/// <summary>
/// Adds the lines of an invoice to the customer credit, loaded into the customer credit editor.
/// </summary>
public partial class AddFromInvoiceDetailedPanel : UserControl
{
    public AddFromInvoiceDetailedPanel()
    {
        InitializeComponent();
    }
}
