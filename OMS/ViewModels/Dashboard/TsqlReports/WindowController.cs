using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.ViewModels.Dashboard
{
    /// <summary>
    /// Shows the wait cursor over the window while an action runs.
    /// </summary>
    public static class WindowController
    {
        /// <summary>
        /// The cursor is put back when the action ends, also when it fails; the failure is passed
        /// on.
        /// </summary>
        public static async Task ShowLoadingWrapper(Func<Task> action)
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                await action();
            }
            finally
            {
                Mouse.OverrideCursor = cursor;
            }
        }
    }
}
