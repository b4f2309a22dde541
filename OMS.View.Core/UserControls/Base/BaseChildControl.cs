using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireDex.Client.Utils;
using OMS.Core.Models;

namespace OMS.View.Core.UserControls.Base
{
    /// <summary>
    /// Base of the views opened in a tab or a dialog window. It carries the size and window capabilities the
    /// navigation reads, the command run when the view is asked to close, and the clean-up run once it closed.
    /// </summary>
    public class BaseChildControl : UserControl, IBaseChildControl
    {
        public static readonly DependencyProperty CloseWindowCommandProperty = DependencyProperty.Register(
            nameof(CloseWindowCommand), typeof(ICommand), typeof(BaseChildControl), new PropertyMetadata(null));

        private bool _contentLoaded;
        private bool _destroyed;
        private readonly Dictionary<string, object> _guiParameters = new();

        public BaseChildControl()
        {
            Loaded += OnLoaded;
        }

        public int DefaultWidth { get; set; } = 800;
        public int? DefaultMinWidth { get; set; }
        public int? DefaultMaxWidth { get; set; }
        public int DefaultHeight { get; set; } = 600;
        public int? DefaultMinHeight { get; set; }
        public int? DefaultMaxHeight { get; set; }
        public bool Resizable { get; set; } = true;
        public bool CanMinimize { get; set; } = true;
        public bool CanMaximize { get; set; } = true;
        public bool CanClose { get; set; } = true;
        public bool ShowWindowHeader { get; set; } = true;

        /// <summary>The result of the dialog window hosting this view; setting it closes that modal window.</summary>
        public bool? DialogResult
        {
            get => Window.GetWindow(this)?.DialogResult;
            set
            {
                var window = Window.GetWindow(this);
                if (window != null)
                    window.DialogResult = value;
            }
        }

        /// <summary>What the view's left panel hands its view model (such as a number entered there).</summary>
        public object LeftPanelCustomDataContext { get; set; }

        /// <summary>The window hosting this view (null while it is not shown).</summary>
        public Window Window => Window.GetWindow(this);

        /// <summary>
        /// The messages the view shows its user (warnings, information) on behalf of its content.
        /// </summary>
        public OMS.Utils.Helpers.DialogHelper ParentView { get; } = new();

        /// <summary>
        /// The control this one was opened from, when its opener tells it; null otherwise.
        /// </summary>
        public object ParentUserControl { get; set; }

        /// <summary>Whether the window hosting this view is the active one.</summary>
        public bool IsActive => Window.GetWindow(this)?.IsActive == true;

        public ICommand CloseWindowCommand
        {
            get => (ICommand)GetValue(CloseWindowCommandProperty);
            set => SetValue(CloseWindowCommandProperty, value);
        }

        /// <summary>
        /// Asks the view to close, as its host's close button does: its CloseWindowCommand runs (with the view as
        /// parameter) when it has one; with none it closes at once: the dialog window hosting it, or the tab (document
        /// panel) it stands in, through that panel's dock manager.
        /// </summary>
        public void Close()
        {
            if (CloseWindowCommand != null)
            {
                CloseWindowCommand.Execute(this);
                return;
            }

            if (Window.GetWindow(this) is OMS.View.Core.Windows.ContainerDialog dialog && Equals(dialog.GetTemplate(), this))
                dialog.Close();
            else if (LogicalTreeHelper.GetParent(this) is DevExpress.Xpf.Docking.DocumentPanel panel)
            {
                DependencyObject host = panel;
                while (host != null && host is not DevExpress.Xpf.Docking.DockLayoutManager)
                    host = LogicalTreeHelper.GetParent(host);
                (host as DevExpress.Xpf.Docking.DockLayoutManager)?.DockController.Close(panel);
            }
        }

        /// <summary>
        /// Stores a value the view and its opener hand each other under a key (e.g. the id a view
        /// model leaves after a save).
        /// </summary>
        public void SetGuiParameters(string key, object value) => _guiParameters[key] = value;

        /// <summary>
        /// The values stored with SetGuiParameters, by key.
        /// </summary>
        public IDictionary<string, object> Parameters => _guiParameters;

        /// <summary>Whether the flag stored under the key is set; false when nothing was stored.</summary>
        public bool GetGuiParameters(string key) => _guiParameters.TryGetValue(key, out var value) && value is true;

        /// <summary>
        /// Leaves the view (after its record was deleted, say): a result other than null is kept for the
        /// opener under "BackResult", then the view closes as its close button does.
        /// </summary>
        public Task Back(object result)
        {
            if (result != null)
                SetGuiParameters("BackResult", result);
            Close();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The text shown while the view is busy (how far a long operation is); null when it is not
        /// busy or has nothing to say.
        /// </summary>
        public string PleaseWaitText
        {
            get => (string)GetValue(PleaseWaitTextProperty);
            set => SetValue(PleaseWaitTextProperty, value);
        }

        public static readonly DependencyProperty PleaseWaitTextProperty = DependencyProperty.Register(
            nameof(PleaseWaitText), typeof(string), typeof(BaseChildControl), new PropertyMetadata(null));

        public bool IsPleaseWaitVisible
        {
            get => (bool)GetValue(IsPleaseWaitVisibleProperty);
            set => SetValue(IsPleaseWaitVisibleProperty, value);
        }

        public static readonly DependencyProperty IsPleaseWaitVisibleProperty = DependencyProperty.Register(
            nameof(IsPleaseWaitVisible), typeof(bool), typeof(BaseChildControl), new PropertyMetadata(false));

        /// <summary>
        /// Marks the view busy with the wait cursor, with an optional text; called again it only
        /// changes the text.
        /// </summary>
        public void ShowPleaseWait(string text = null)
        {
            Dispatcher.Invoke(() =>
            {
                PleaseWaitText = text;
                IsPleaseWaitVisible = true;
                Mouse.OverrideCursor = Cursors.Wait;
            });
        }

        public void HidePleaseWait()
        {
            Dispatcher.Invoke(() =>
            {
                PleaseWaitText = null;
                IsPleaseWaitVisible = false;
                Mouse.OverrideCursor = null;
            });
        }

        /// <summary>
        /// The case-confirmation states the view keeps while it is open.
        /// </summary>
        public CaseConfirmationStates CaseConfirmation { get; } = new();

        /// <summary>Runs once, the first time the view is loaded.</summary>
        protected virtual void ContentLoaded()
        {
        }

        public virtual void AfterCloseAction()
        {
        }

        /// <summary>Null when the view model keeps no hash.</summary>
        public string GetHash() => (DataContext as IHashModel)?.GetHash();

        public string CalculateHash(ViewParams viewParams) => (DataContext as IHashModel)?.CalculateHash(viewParams);

        /// <summary>Releases what the view holds; runs once, from Dispose.</summary>
        protected virtual void Destroy()
        {
        }

        public void Dispose()
        {
            if (_destroyed)
                return;
            _destroyed = true;
            Loaded -= OnLoaded;
            Destroy();
            GC.SuppressFinalize(this);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_contentLoaded || DesignerProperties.GetIsInDesignMode(this))
                return;
            _contentLoaded = true;
            ContentLoaded();
        }
    }
}
