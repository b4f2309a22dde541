/*
 * Loads its XAML-defined layout when constructed; everything else lives in the markup.
 */
namespace OMS.UserControls.Bill.ProfitAndLoss
{
    /// <summary>
    /// Interaction logic for BillProfitAndLossControl.xaml
    /// </summary>
    public partial class BillProfitAndLossControl : System.Windows.Controls.UserControl
    {
        public BillProfitAndLossControl()
        {
            InitializeComponent();
        }
    }
}
