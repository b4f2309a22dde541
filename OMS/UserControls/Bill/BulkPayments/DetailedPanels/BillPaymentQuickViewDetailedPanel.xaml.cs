/*
 * Plain UserControl code-behind whose only work is building the XAML-declared element tree when
 * constructed.
 */
namespace OMS.UserControls.Bill.BulkPayments.DetailedPanels
{
    /// <summary>
    /// Interaction logic for BillPaymentQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class BillPaymentQuickViewDetailedPanel : System.Windows.Controls.UserControl
    {
        public BillPaymentQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
