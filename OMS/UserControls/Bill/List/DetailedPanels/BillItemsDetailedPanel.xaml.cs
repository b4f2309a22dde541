/*
 * Code-behind limited to loading the XAML layout; there is no state or event handling here.
 */
namespace OMS.UserControls.Bill.List.DetailedPanels
{
    /// <summary>
    /// Interaction logic for BillItemsDetailedPanel.xaml
    /// </summary>
    public partial class BillItemsDetailedPanel : System.Windows.Controls.UserControl
    {
        public BillItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
