using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Dialog
{
    /// <summary>
    /// A small window with a status line and a progress bar, shown while a long job runs; the
    /// caller keeps working and closes it when done.
    /// </summary>
    public class ProgressWindowDialog : Window
    {
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };

        private readonly ProgressBar _progress = new ProgressBar { Minimum = 0, Maximum = 100, Height = 18 };

        public ProgressWindowDialog()
        {
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(_status);
            panel.Children.Add(_progress);
            Content = panel;
        }

        /// <summary>
        /// Shows the window without blocking the caller; the task ends when the window closes.
        /// </summary>
        public new Task ShowDialog()
        {
            var closed = new TaskCompletionSource<bool>();
            Closed += (_, _) => closed.TrySetResult(true);
            Show();
            return closed.Task;
        }

        public void SetWait(float percent) => _progress.Value = Math.Max(0, Math.Min(100, percent));

        public void SetStatus(string text) => _status.Text = text;

        public void Advance(int percent) => SetWait(percent);

        public void BeginInvoke(Action action) => Dispatcher.BeginInvoke(action);
    }
}
