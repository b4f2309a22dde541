/*
 * Reports whether any window of the running WPF application is active, and returns that active
 * window or null.
 */
using System.Linq;
using System.Windows;

namespace OMS.View.Core.Helpers;

public class AppContext
{
    public bool IsActivated()
    {
        return Application.Current.Windows.Cast<Window>().Any(window => window.IsActive);
    }

    public Window GetFocused()
    {
        return Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window.IsActive);
    }
}
