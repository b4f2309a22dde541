using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// Bulk customer statements panel, loaded into the customer lists and the aging reports.
/// </summary>
public partial class BulkCreateCustomerStatementDetailedPanel : UserControl
{
    public BulkCreateCustomerStatementDetailedPanel()
    {
        InitializeComponent();
    }
}
