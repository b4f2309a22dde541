/*
 * Base classes for the content shown inside a dialog window. DialogControl creates the content,
 * sets DialogContainer to itself, awaits InitializeAsync, and then calls SetMessage and
 * SetSubMessage. It forwards the window's key presses to HandleKeys and its closing to
 * WindowClosing. An override stops the default Escape or close handling by marking the key as
 * handled or the close as cancelled.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.View.Core.Controls.Dialog
{
    public abstract class BaseDialogContent : UserControl
    {
        public bool CloseOnOutsideClick { get; set; }
        public virtual bool PreventCloseByEscape => false;

        public BaseDialogControl DialogContainer { get; set; }

        /// <summary>
        /// Raised by the dialog with the text its content took in; view models attach their handlers.
        /// </summary>
        public DialogEventCommand InitializationExecutedCommand { get; } = new DialogEventCommand();

        public virtual void HandleKeys(object sender, KeyEventArgs e)
        {
        }

        public virtual void WindowClosing(object sender, CancelEventArgs e)
        {
        }
    }

    public abstract class BaseDialogContent<TParam> : BaseDialogContent
    {
        public virtual void SetMessage(string message)
        {
        }

        public virtual void SetSubMessage(string message)
        {
        }

        public virtual void Initialize(TParam param)
        {
        }

        public virtual Task InitializeAsync(TParam param)
        {
            // The default does nothing and returns a finished task, and it does not call
            // Initialize.
            return Task.FromResult(true);
        }

        public T GetViewModel<T>() where T : class
        {
            // Null when DataContext is unset or is not a T.
            return DataContext as T;
        }
    }
}
