using System.Windows.Controls;

namespace OMS.UserControls.CustomerCredit.DetailedPanels;

/// <summary>
/// Applies the customer credit to the customer's open invoices, loaded into the customer credit editor.
/// </summary>
public partial class CustomerCreditApplyPanel : UserControl
{
    public CustomerCreditApplyPanel()
    {
        InitializeComponent();
    }
}
