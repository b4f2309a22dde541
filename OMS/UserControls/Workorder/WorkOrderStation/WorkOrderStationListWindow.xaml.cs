/*
 * Child control code-behind with no event handlers or state; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.Shared.Common;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.WorkOrder;

namespace OMS.UserControls.Workorder.WorkOrderStation;

public partial class WorkOrderStationListWindow : BaseChildControl
{
    public WorkOrderStationListWindow()
    {
        InitializeComponent();
    }
}
