using System.Windows.Controls;

namespace OMS.Schedule.Common.UserControls;

/// <summary>
/// Details of a schedule row (its items and labels), loaded into the schedule windows.
/// </summary>
public partial class ScheduleDetailedPanel : UserControl
{
    public ScheduleDetailedPanel()
    {
        InitializeComponent();
    }
}
