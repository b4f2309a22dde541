/*
 * Code-behind for a UserControl that does nothing except build its XAML-declared layout in the
 * constructor.
 */
namespace OMS.UserControls.AssemblyOrder.Panels
{
    /// <summary>
    /// Interaction logic for AssemblyOrderQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class AssemblyOrderQuickViewDetailedPanel : System.Windows.Controls.UserControl
    {
        public AssemblyOrderQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
