/*
 * Child control code-behind; its constructor only loads the XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder;

public partial class WorkOrderLogsWindow : BaseChildControl
{
    public WorkOrderLogsWindow()
    {
        InitializeComponent();
    }
}
