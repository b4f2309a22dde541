/*
 * Code-behind that does nothing beyond InitializeComponent; content and bindings are declared in
 * the paired XAML.
 */
namespace OMS.UserControls.Bill.ProfitAndLoss
{
    /// <summary>
    /// Interaction logic for BillVendorReturnDetailedPanelControl.xaml
    /// </summary>
    public partial class BillVendorReturnDetailedPanelControl : System.Windows.Controls.UserControl
    {
        public BillVendorReturnDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
