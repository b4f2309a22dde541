/*
 * A UserControl with no code of its own besides loading its XAML layout in the constructor.
 */
namespace OMS.UserControls.Bill.CustomerSales
{
    /// <summary>
    /// Interaction logic for BillCustomerSalesDetailedPanelControl.xaml
    /// </summary>
    public partial class BillCustomerSalesDetailedPanelControl : System.Windows.Controls.UserControl
    {
        public BillCustomerSalesDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
