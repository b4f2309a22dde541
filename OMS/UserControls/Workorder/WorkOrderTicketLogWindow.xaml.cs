/*
 * Child control code-behind; its constructor just loads the XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder;

public partial class WorkOrderTicketLogWindow : BaseChildControl
{
    public WorkOrderTicketLogWindow()
    {
        InitializeComponent();
    }
}
