/*
 * A plain UserControl whose code-behind only loads its XAML layout; all content and bindings live
 * in the markup.
 */
namespace OMS.UserControls.AssemblyOrder.Panels
{
    /// <summary>
    /// Interaction logic for AssemblyOrderActionsManagerDetailedPanel.xaml
    /// </summary>
    public partial class AssemblyOrderActionsManagerDetailedPanel : System.Windows.Controls.UserControl
    {
        public AssemblyOrderActionsManagerDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
