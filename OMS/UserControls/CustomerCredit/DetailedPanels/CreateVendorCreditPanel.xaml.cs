using System.Windows.Controls;

namespace OMS.UserControls.CustomerCredit.DetailedPanels;

/// <summary>
/// Creates a vendor credit from the customer credit's lines, loaded into the customer credit editor.
/// </summary>
public partial class CreateVendorCreditPanel : UserControl
{
    public CreateVendorCreditPanel()
    {
        InitializeComponent();
    }
}
