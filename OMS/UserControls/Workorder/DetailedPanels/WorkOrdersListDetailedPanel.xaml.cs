/*
 * Code-behind for a panel in the work order detail views; its constructor only builds the layout
 * declared in the panel's XAML markup.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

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
