using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// Receives a customer's payment, loaded into the customer list and the point of sale.
/// </summary>
public partial class CustomerPaymentDetailedPanel : UserControl
{
    public CustomerPaymentDetailedPanel()
    {
        InitializeComponent();
    }
}
