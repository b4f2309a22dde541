// Stand-in for DevExpress WPF scheduler's PopupMenuShowingEventArgs (DevExpress.Xpf.Scheduling, not served by any
// registry), written from its caller (OMS user tasks dashboard): the arguments of the event raised before the
// scheduler shows a context menu; setting Cancel keeps the menu from showing.
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>Arguments of the scheduler's PopupMenuShowing event.</summary>
    public class PopupMenuShowingEventArgs : CancelEventArgs
    {
    }
}
