/*
 * Code-behind that only loads the XAML layout; it is created in code by WorkOrderControl, not only
 * from markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Workorder.ProductionLine
{
    /// <summary>
    /// Interaction logic for WorkOrderBillOfMaterialsControl.xaml
    /// </summary>
    public partial class WorkOrderBillOfMaterialsControl : UserControl
    {
        public WorkOrderBillOfMaterialsControl()
        {
            InitializeComponent();
        }
    }
}
