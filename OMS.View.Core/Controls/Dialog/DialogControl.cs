using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OMS.View.Core.Hooks;
using OMS.View.Core.Windows.Base;

namespace OMS.View.Core.Controls.Dialog
{
    public abstract class BaseDialogControl
    {
        protected IOwnerWindow OwnerWindow = null;

        public abstract void SetResult(object result);

        /// <summary>
        /// The buttons the dialog offers besides closing; none unless the dialog was built with
        /// them.
        /// </summary>
        public IReadOnlyList<DialogButton> Buttons { get; protected set; } = new List<DialogButton>();

        /// <summary>
        /// The model the dialog edits and hands back as its result; null unless the dialog was
        /// built with buttons for a result model.
        /// </summary>
        public virtual object DialogModel => null;

        /// <summary>
        /// OwnerWindow is set only for POS-style dialogs whose main window is an IOwnerWindow.
        /// Otherwise it is null here.
        /// </summary>
        public void CloseRelatedWindow(Type relatedWindowType)
        {
            OwnerWindow.ManuallyClose(relatedWindowType.Name);
        }
    }

    /// <summary>
    /// Shows a content type in a modal window and completes with the first result set. Escape,
    /// outside click and closing all give default(TResult).
    /// </summary>
    public class DialogControl<TResult> : BaseDialogControl
    {
        private readonly Type _contentType;
        private const string PosStyleResourceName = "PosDialogWindowStyle";
        private const string PosStyleNoteResourceName = "PosDialogNoteWindowStyle";

        private TaskCompletionSource<TResult> _resultCompletionSource;
        private Window _window;
        private MouseHook _mouseHook;

        public DialogControl(Type contentType)
        {
            _contentType = contentType;
            _mouseHook = new MouseHook();
        }

        /// <summary>
        /// A dialog with buttons that edits a result model: the model is created here, when
        /// TResult has a parameterless constructor, so the caller can fill it before the dialog
        /// opens, and the content hands it back as the result.
        /// </summary>
        public DialogControl(Type contentType, IEnumerable<DialogButton> buttons)
            : this(contentType)
        {
            Buttons = buttons?.ToList() ?? new List<DialogButton>();

            if (typeof(TResult).GetConstructor(Type.EmptyTypes) != null)
            {
                Model = (TResult)Activator.CreateInstance(typeof(TResult));
            }
        }

        public TResult Model { get; }

        public override object DialogModel => Model;

        private readonly object _dataContext;
        private readonly double _minWidth;
        private readonly double _minHeight;

        /// <summary>
        /// A dialog whose content shows the given view model, in a window at least minWidth by
        /// minHeight large.
        /// </summary>
        public DialogControl(Type contentType, object dataContext, double minWidth = 0, double minHeight = 0)
            : this(contentType)
        {
            _dataContext = dataContext;
            _minWidth = minWidth;
            _minHeight = minHeight;
        }

        public async Task<TResult> ShowDialog<TParam>(TParam param = default, string title = null, string message = null, bool usePosStyle = false, bool usePosNoteStyle = false, string subMessage = null)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return await Application.Current.Dispatcher.InvokeAsync(() => ShowDialog(param, title, message, usePosStyle, usePosNoteStyle, subMessage)).Task.Unwrap();
            }

            // The cast throws if the type is not a BaseDialogContent<TParam>.
            var content = (BaseDialogContent<TParam>)Activator.CreateInstance(_contentType);
            if (content == null)
            {
                return default;
            }

            if (_dataContext != null)
            {
                content.DataContext = _dataContext;
            }

            // Set before initialization so the content can call SetResult from then on.
            content.DialogContainer = this;
            await content.InitializeAsync(param);
            content.SetMessage(message);
            content.SetSubMessage(subMessage);

            var mainWindow = Application.Current.MainWindow;
            // Owning the active window rather than always the main one centres the dialog over the
            // window the user was working in.
            var activatedWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);

            _window = new BaseWindow
            {
                Owner = activatedWindow ?? mainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = _minWidth,
                MinHeight = _minHeight,
                Title = title ?? "SquidERP"
            };

            _window.KeyDown += DefaultKeyDownHandler;

            if (content.CloseOnOutsideClick)
            {
                _mouseHook.SetHook();
                _mouseHook.MouseClickEvent += _mouseHook_MouseClickEvent;
            }

            if (usePosStyle)
            {
                if (Application.Current.MainWindow is IOwnerWindow owner)
                {
                    OwnerWindow = owner;
                    OwnerWindow.DialogOpened(_contentType.Name, this);
                }
            }

            // The note style applies only together with usePosStyle. If the resource is missing,
            // the window keeps its default style.
            if (usePosStyle && !usePosNoteStyle)
            {
                if (Application.Current.Resources.Contains(PosStyleResourceName))
                {
                    if (Application.Current.Resources[PosStyleResourceName] is Style style)
                    {
                        _window.Style = style;
                    }
                }
            }
            
            if (usePosStyle && usePosNoteStyle)
            {
                if (Application.Current.Resources.Contains(PosStyleNoteResourceName))
                {
                    if (Application.Current.Resources[PosStyleNoteResourceName] is Style style)
                    {
                        _window.Style = style;
                    }
                }
            }

            _resultCompletionSource = new TaskCompletionSource<TResult>();
            _window.Closing += WindowOnClosing;
            // ShowDialog blocks until the window closes. Calls off the UI thread were moved onto
            // it at the start, so the window is shown on the thread that created it.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                _window.ShowDialog();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => _window.ShowDialog());
            }

            // By now every close path has already set the result, so this await returns at once.
            return await _resultCompletionSource.Task;
        }

        /// <summary>
        /// The result the dialog closed with, when it is a T; default otherwise (also while it is
        /// open or before it was shown).
        /// </summary>
        public T GetOutputResult<T>()
        {
            return _resultCompletionSource?.Task.IsCompletedSuccessfully == true && _resultCompletionSource.Task.Result is T value
                ? value
                : default;
        }

        /// <summary>
        /// Whether only the dialog's content, rather than the window that owns it, is to be disabled
        /// while the dialog is open. The owner window is disabled by the modal dialog either way.
        /// </summary>
        public bool DisableControlOnly { get; set; }

        public async Task<TResult> ShowDialog()
        {
            return await this.ShowDialog<object>(null);
        }

        public override void SetResult(object result)
        {
            // A boxed MessageBoxResult passes when TResult is MessageBoxResult or its nullable
            // form.
            if (result != null && !(result is TResult))
            {
                throw new ArgumentException(nameof(result));
            }

            // null becomes default(TResult), e.g. MessageBoxResult.None for a message box.
            if (result == null)
            {
                // TrySetResult ignores later calls, so the first result wins even if several close
                // paths fire.
                _resultCompletionSource.TrySetResult(default);
            }
            else
            {
                _resultCompletionSource.TrySetResult((TResult)result);
            }

            CloseWindow();
        }

        private void WindowOnClosing(object sender, CancelEventArgs e)
        {
            var content = _window?.Content as BaseDialogContent;
            if (content != null)
            {
                content.WindowClosing(sender, e);
                if (e.Cancel)
                {
                    return;
                }
            }
            
            // Closing by the title bar or Alt+F4 yields default(TResult).
            SetResult(default(TResult));
            CloseWindow();
        }

        private void CloseWindow()
        {
            OwnerWindow?.DialogClosed(_contentType.Name, this);
            if (_window != null)
            {
                // Handlers are removed before Close so that Close does not run WindowOnClosing
                // again.
                _window.Closing -= WindowOnClosing;
                _window.KeyDown -= DefaultKeyDownHandler;
                _mouseHook.UnHook();
                try
                {
                    // When this is reached from the Closing event, WPF throws on a second Close.
                    // The exception is swallowed so _window is still cleared.
                    _window.Close();
                }
                catch
                {
                }

                _window = null;
            }
        }

        /// <summary>
        /// Content handlers run first. Marking the key handled suppresses the Escape close.
        /// </summary>
        private void DefaultKeyDownHandler(object sender, KeyEventArgs e)
        {
            var content = _window.Content as BaseDialogContent;
            if (content != null)
            {
                content.HandleKeys(sender, e);
                if (e.Handled)
                {
                    return;
                }
            }

            if (e.Key == Key.Escape)
            {
                var baseContent = _window.Content as BaseDialogContent;
                if (baseContent is { PreventCloseByEscape: true })
                {
                    return;
                }

                SetResult(default(TResult));
                e.Handled = true;
            }
        }

        private void _mouseHook_MouseClickEvent(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only left clicks count as outside clicks.
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }

            if (!this.IsMouseClickWithin(_window, new Point(e.X, e.Y)))
            {
                SetResult(default(TResult));
            }
        }

        private bool IsMouseClickWithin(FrameworkElement element, Point point)
        {
            var pointElement = element.PointFromScreen(point);
            // The comparisons are strict, so a click exactly on the window edge counts as outside
            // and closes the dialog.
            var xIsNoNegative = pointElement.X > 0 && element.ActualWidth > pointElement.X;
            var yIsNoNegative = pointElement.Y > 0 && element.ActualHeight > pointElement.Y;
            return xIsNoNegative && yIsNoNegative;
        }
    }
}
