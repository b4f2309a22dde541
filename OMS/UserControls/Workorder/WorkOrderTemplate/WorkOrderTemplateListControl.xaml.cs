/*
 * Child control code-behind whose constructor only loads the XAML-defined content.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder.WorkOrderTemplate;

public partial class WorkOrderTemplateListControl : BaseChildControl
{
    public WorkOrderTemplateListControl()
    {
        InitializeComponent();
    }
}
