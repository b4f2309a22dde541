using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// Edits a customer's ACH account, loaded into the customer editor.
/// </summary>
public partial class CustomerAchAccountEditPanel : UserControl
{
    public CustomerAchAccountEditPanel()
    {
        InitializeComponent();
    }
}
