/*
 * Just loads the XAML layout in its constructor; the base type comes from the markup's root.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.WorkOrder.AssemblyJob;
using System.Windows.Controls;

namespace OMS.UserControls.Workorder.AssemblyJob;

public partial class AssemblyJobListControl
{

    public AssemblyJobListControl()
    {
        InitializeComponent();
    }

}
