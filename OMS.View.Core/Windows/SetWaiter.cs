using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OMS.Core.Base;

namespace OMS.View.Core.Windows
{
    /// <summary>
    /// Keeps a window busy while a task runs: the window's view model waits, the window takes no
    /// input and the cursor shows the wait state. Dispose ends the wait.
    /// </summary>
    public class SetWaiter : IDisposable
    {
        private readonly FrameworkElement _window;
        private bool _waiting;

        public SetWaiter(FrameworkElement window)
        {
            _window = window;
        }

        /// <summary>
        /// Text shown as the window's tooltip while it waits.
        /// </summary>
        public string WaitText { get; set; }

        /// <summary>
        /// Waits for the task; with keepWaiting the window stays busy afterwards until Dispose.
        /// </summary>
        public async Task Set(Task task, bool keepWaiting)
        {
            Begin();
            try
            {
                await task;
            }
            finally
            {
                if (!keepWaiting)
                {
                    End();
                }
            }
        }

        public void Dispose()
        {
            End();
        }

        private void Begin()
        {
            if (_waiting)
            {
                return;
            }

            _waiting = true;
            (_window?.DataContext as IBaseViewModel)?.Wait(true);
            if (_window != null)
            {
                _window.IsEnabled = false;
                _window.ToolTip = WaitText;
            }

            Mouse.OverrideCursor = Cursors.Wait;
        }

        private void End()
        {
            if (!_waiting)
            {
                return;
            }

            _waiting = false;
            (_window?.DataContext as IBaseViewModel)?.Wait(false);
            if (_window != null)
            {
                _window.IsEnabled = true;
                _window.ToolTip = null;
            }

            Mouse.OverrideCursor = null;
        }
    }
}
