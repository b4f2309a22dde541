/*
 * Child control code-behind with no handlers, whose constructor only loads the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.Shared.Common;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.WorkOrder;

namespace OMS.UserControls.Workorder;

public partial class WorkOrderListWindow : BaseChildControl
{
    public WorkOrderListWindow()
    {
        InitializeComponent();
    }
}
