/*
 * Dashboard view whose only logic scrolls its ScrollViewer by mouse-wheel input.
 */
namespace OMS.UserControls.Dashboard;

/// <summary>
/// Logika interakcji dla klasy DashboardECommerceControl.xaml
/// </summary>
public partial class DashboardECommerceControl : System.Windows.Controls.UserControl
{
    public DashboardECommerceControl()
    {
        InitializeComponent();
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
        var scrollViewer = (System.Windows.Controls.ScrollViewer)sender;
        // A positive Delta scrolls up: offset 300 and Delta 120 give offset 180.
        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        // Handling the tunnelling event keeps child controls from also scrolling.
        e.Handled = true;
    }
}
