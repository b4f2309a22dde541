/*
 * The constructor only loads the XAML layout; the base type is set by the markup's root element.
 */
using OMS.ViewModels.WorkOrder.ProductionLine;
using System.Windows.Controls;

namespace OMS.UserControls.Workorder.ProductionLine
{
    /// <summary>
    /// Interaction logic for WorkOrderAllocationManagement.xaml
    /// </summary>
    public partial class WorkOrderAllocationManagement
    {
        public WorkOrderAllocationManagement()
        {
            InitializeComponent();
        }
    }
}
