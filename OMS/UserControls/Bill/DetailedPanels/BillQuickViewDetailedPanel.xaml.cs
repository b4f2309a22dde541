/*
 * Builds its XAML layout on construction; the code-behind adds no fields, handlers or logic.
 */
namespace OMS.UserControls.Bill.DetailedPanels
{
    /// <summary>
    /// Interaction logic for BillQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class BillQuickViewDetailedPanel : System.Windows.Controls.UserControl
    {
        public BillQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
