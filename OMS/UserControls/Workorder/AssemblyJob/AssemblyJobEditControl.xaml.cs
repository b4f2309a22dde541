/*
 * Only loads the XAML layout; the base type comes from the markup's root element.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.WorkOrder.AssemblyJob;

namespace OMS.UserControls.Workorder.AssemblyJob;

public partial class AssemblyJobEditControl
{
    public AssemblyJobEditControl()
    {
        InitializeComponent();
    }
}
