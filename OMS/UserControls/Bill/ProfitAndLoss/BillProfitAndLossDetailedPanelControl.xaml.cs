/*
 * A plain UserControl whose only code builds its XAML element tree in the constructor, with no
 * handlers.
 */
namespace OMS.UserControls.Bill.ProfitAndLoss
{
    /// <summary>
    /// Interaction logic for BillProfitAndLossDetailedPanelControl.xaml
    /// </summary>
    public partial class BillProfitAndLossDetailedPanelControl : System.Windows.Controls.UserControl
    {
        public BillProfitAndLossDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
