using System.Windows.Controls;

namespace OMS.UserControls.Workorder.Panels
{
    /// <summary>
    /// Interaction logic for WorkOrderLogsPanel.xaml
    /// </summary>
    public partial class WorkOrderLogsPanel : UserControl
    {
        public WorkOrderLogsPanel()
        {
            InitializeComponent();
        }
    }
}
