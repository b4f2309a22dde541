/*
 * Code-behind that only runs InitializeComponent; all content and bindings come from the paired
 * markup.
 */
namespace OMS.UserControls.Bill.DetailedPanels
{
    /// <summary>
    /// Interaction logic for BillActionsManagerDetailedPanel.xaml
    /// </summary>
    public partial class BillActionsManagerDetailedPanel : System.Windows.Controls.UserControl
    {
        public BillActionsManagerDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
