using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using OMS.View.Core.Models;

namespace OMS.View.Core.Windows.Base
{
    /// <summary>A window whose close can go through a command and that hands back a CloseParameter.</summary>
    public interface IBaseWindow
    {
        Window Owner { get; set; }

        CloseParameter Result { get; set; }

        ICommand CloseWindowCommand { get; }

        bool? ShowDialog();

        void Show();
    }

    /// <summary>
    /// Base of the program's windows (main window, login windows, dialog hosts). Destroy runs once, when the
    /// window has closed.
    /// </summary>
    public class BaseWindow : Window, IBaseWindow
    {
        public static readonly DependencyProperty CloseWindowCommandProperty = DependencyProperty.Register(
            nameof(CloseWindowCommand), typeof(ICommand), typeof(BaseWindow), new PropertyMetadata(null));

        private bool _destroyed;
        private bool _isModal;

        public CloseParameter Result { get; set; }

        /// <summary>True while the window is shown with ShowDialog.</summary>
        public bool IsModal() => _isModal;

        public new bool? ShowDialog()
        {
            _isModal = true;
            try
            {
                return base.ShowDialog();
            }
            finally
            {
                _isModal = false;
            }
        }

        public ICommand CloseWindowCommand
        {
            get => (ICommand)GetValue(CloseWindowCommandProperty);
            set => SetValue(CloseWindowCommandProperty, value);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_destroyed)
                return;
            _destroyed = true;
            Destroy();
        }

        /// <summary>Releases what the window holds.</summary>
        protected virtual void Destroy()
        {
        }
    }
}
