/*
 * Only loads the XAML layout in its constructor; the panel declares no other members here.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Workorder.ProductionLine
{
    /// <summary>
    /// Interaction logic for WorkOrderUnreservePanel.xaml
    /// </summary>
    public partial class WorkOrderUnreservePanel : UserControl
    {
        public WorkOrderUnreservePanel()
        {
            InitializeComponent();
        }
    }
}
