// Stand-in for DevExpress WPF Windows UI (DevExpress.Xpf.WindowsUI): the navigation frame control,
// which this repository only names as a parameter type.
namespace DevExpress.Xpf.WindowsUI
{
    public class NavigationFrame : System.Windows.Controls.ContentControl
    {
    }
}
