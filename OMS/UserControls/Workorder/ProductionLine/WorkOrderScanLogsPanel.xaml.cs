/*
 * Code-behind whose constructor only loads the XAML layout; the panel declares nothing else here.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Workorder.ProductionLine
{
    /// <summary>
    /// Interaction logic for WorkOrderScanLogsPanel.xaml
    /// </summary>
    public partial class WorkOrderScanLogsPanel : UserControl
    {
        public WorkOrderScanLogsPanel()
        {
            InitializeComponent();
        }
    }
}
