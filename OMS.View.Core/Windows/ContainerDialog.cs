using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Windows
{
    /// <summary>A dialog window that hosts one view (IBaseChildControl) and hands back a result.</summary>
    public interface IContainerDialog
    {
        object Content { get; set; }

        string Title { get; set; }

        bool? DialogResult { get; set; }

        object Result { get; set; }

        IBaseChildControl GetTemplate();

        bool? ShowDialog();

        void Show();

        void Close();
    }

    /// <summary>
    /// The window the navigation opens a view in as a dialog. The view is placed in a host panel, which is the
    /// window's content and the view's parent.
    /// </summary>
    public class ContainerDialog : Window, IContainerDialog
    {
        private IBaseChildControl _template;
        private bool _isModal;

        /// <summary>Whether closing the dialog also releases the view's DataContext.</summary>
        public bool OwnsDataContext { get; set; }

        public bool CanMaximize { get; set; }

        public bool CanMinimize { get; set; }

        public bool CanClose { get; set; }

        public object Result { get; set; }

        public void SetTemplate(IBaseChildControl control)
        {
            _template = control;
            var host = new Grid();
            if (control is UIElement element)
                host.Children.Add(element);
            Content = host;
        }

        public IBaseChildControl GetTemplate() => _template;

        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>Builds a delayed view once it has been placed in this window.</summary>
        public async Task AttachDelayedChild(IDelayedWindow control)
        {
            if (control != null)
                await control.ExecuteInitializeComponent(this);
        }

        /// <summary>True while the dialog is shown with ShowDialog.</summary>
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
    }

    /// <summary>
    /// Releases the view model of a closed dialog, when the dialog owns it: the view model is destroyed and
    /// detached from the view. A second call finds no DataContext and does nothing.
    /// </summary>
    public static class DialogDataContextRelease
    {
        public static void Release(ContainerDialog window)
        {
            if (window == null || !window.OwnsDataContext)
                return;

            var control = window.GetTemplate();
            if (control?.DataContext == null)
                return;

            var viewModel = control.DataContext as OMS.Core.Base.IBaseViewModel;
            control.DataContext = null;
            viewModel?.Destroy();
        }
    }
}
