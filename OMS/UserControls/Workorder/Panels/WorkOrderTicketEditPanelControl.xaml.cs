/*
 * Code-behind whose constructor only loads the XAML layout; the panel declares no handlers or
 * state of its own here.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Workorder.Panels
{
    /// <summary>
    /// Interaction logic for WorkOrderTicketEditPanelControl.xaml
    /// </summary>
    public partial class WorkOrderTicketEditPanelControl : UserControl
    {
        public WorkOrderTicketEditPanelControl()
        {
            InitializeComponent();
        }
    }
}
