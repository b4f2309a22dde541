using System.Windows.Controls;

namespace OMS.Schedule.Common.UserControls;

/// <summary>
/// The schedule row's reserve-inventory tab (its bill of materials, stock and reservation), nested in the schedule's details panel.
/// </summary>
public partial class ScheduleReserveInventoryPanel : UserControl
{
    public ScheduleReserveInventoryPanel()
    {
        InitializeComponent();
    }
}
