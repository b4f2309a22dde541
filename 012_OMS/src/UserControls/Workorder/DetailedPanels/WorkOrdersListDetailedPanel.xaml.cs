using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.Windows;
using System.Windows.Controls;
using OMS.ViewModels.UserControls.Windows.WorkOrder;

namespace OMS.UserControls.Workorder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for WorkOrdersListDetailedPanel.xaml
    /// </summary>
    public partial class WorkOrdersListDetailedPanel
    {
        public WorkOrdersListDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
