/*
 * Gives screens and panels a shared lifecycle: construction, async initialization, refresh,
 * closing and teardown, with weak events that tell listeners each step has happened. The
 * constructor stores the navigation manager, messenger and view params and then runs the
 * view-params hook. Initialize runs InitializeInternal, which attaches the exception handlers,
 * then raises property changes and marks the model initialized. Close paths first ask
 * CloseWindowInternal, which can veto. DestroyInternal undoes what initialization set up: it
 * suppresses notifications, unregisters from the messenger, drops cached commands and detaches the
 * handlers. The loading flag backs both IsDataLoading and IsBusy, and any unhandled dispatcher or
 * task exception clears it.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Core.Models;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Core.Base
{
    public class BaseViewModel : NotificationObject, OMS.Core.Base.IBaseViewModel, IHashModel
    {
        private bool _isDataLoading;
        private string _loadingMessage;
        private string _viewUniqueIdentifier;
        private bool _isDetailedPanelShowing;
        private ViewMode _viewMode;
        /// <summary>
        /// Used by the MDI close and cancel paths to close the hosting window.
        /// </summary>
        protected readonly NavigationManager NavigationManager;
        /// <summary>
        /// Not readonly: derived models may replace it, for example in InitViewParamsInternal or
        /// RefreshViewParamsInternal.
        /// </summary>
        protected ViewParams ViewParams;

        /// <summary>
        /// DestroyInternal unregisters this model from it.
        /// </summary>
        public readonly Messenger Messenger;

        /// <summary>
        /// Set only through the IsInitialized property, which OnInitialized sets to true.
        /// </summary>
        private bool _isInitialized;

        /// <summary>Key under which a panel leaves its result in ViewParams.</summary>
        public const string OutputParameter = "OutputParameter";

        /// <summary>
        /// Resolves a child view model from the container and starts its initialization, as
        /// DependencyLocatorBase.Initialize does.
        /// </summary>
        protected static T Initialize<T>() where T : BaseViewModel => Locators.DependencyLocatorBase.Initialize<T>();

        public BaseViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        {
            NavigationManager = navigationManager;
            Messenger = messenger;
            ViewParams = viewParams;
            // This calls the virtual InitViewParamsInternal while the base constructor is still
            // running, so an override runs before the derived constructor body and cannot rely on
            // fields that body assigns. The weak-event fields below are already set, because field
            // initializers run before any constructor body.
            InitViewParams();
        }

        /// <summary>
        /// The four events are weak, so a listener does not keep this model alive, and this model
        /// does not keep a listener alive.
        /// </summary>
        private readonly FastSmartWeakEvent<EventHandler<EventArgs>> _destroyed = new();
        private readonly FastSmartWeakEvent<EventHandler<ChangeTitleEventArgs>> _titleChanged = new();
        private readonly FastSmartWeakEvent<EventHandler<EventArgs>> _windowClosing = new();
        private readonly FastSmartWeakEvent<EventHandler<EventArgs>> _initialized = new();

        #region Commands

        public bool IsDetailedPanelShowing
        {
            get => _isDetailedPanelShowing;
            set => this.SetProperty(() => IsDetailedPanelShowing, ref _isDetailedPanelShowing, value);
        }

        public ViewMode ViewMode
        {
            get => _viewMode;
            set => this.SetProperty(() => ViewMode, ref _viewMode, value);
        }

        public FastSmartWeakEvent<EventHandler<ChangeTitleEventArgs>> TitleChanged => _titleChanged;

        public FastSmartWeakEvent<EventHandler<EventArgs>> WindowClosing => _windowClosing;

        public FastSmartWeakEvent<EventHandler<EventArgs>> Initialized => _initialized;

        public FastSmartWeakEvent<EventHandler<EventArgs>> Destroyed => _destroyed;

        #region Сommands

        /// <summary>
        /// Each command getter hands GetCommand its own property expression, the method it runs
        /// and, for ShowDetailedPanel, the can-execute check. The command parameter is typed as the
        /// window, the MDI child control or an object.
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand CloseCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, Window>(() => CloseCommand, CloseWindow);

        public MireDex.Client.Commands.AsyncDelegateCommand<IBaseChildControl> CloseMdiCommand => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<IBaseChildControl>, IBaseChildControl>(() => CloseMdiCommand, CloseMdi);

        public virtual MireDex.Client.Commands.DelegateCommand CancelCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, BaseChildControl>(() => CancelCommand, Cancel);

        public MireDex.Client.Commands.DelegateCommand ShowDetailedPanelCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, object>(() => ShowDetailedPanelCommand, ShowDetailedPanel, CanShowDetailedPanel);

        public MireDex.Client.Commands.SimpleAsyncDelegateCommand RefreshCommand => GetAsyncCommand(() => RefreshCommand, RefreshData);

        /// <summary>
        /// For a command whose execute is a lambda over the window it runs from (the command
        /// parameter) and whose can-execute method takes that window: a lambda's parameter type
        /// cannot be inferred from the method group alone.
        /// </summary>
        protected MireDex.Client.Commands.DelegateCommand GetCommand<T>(Expression<Func<T>> property, Action<BaseChildControl> execute, Func<BaseChildControl, bool> canExecute)
        {
            // The command is registered under the name of the property that the expression points
            // to.
            return GetCommand<T, BaseChildControl>(property, execute, canExecute);
        }

        #endregion

        #endregion

        #region Properties

        public bool IsDataLoading
        {
            get => _isDataLoading;
            set => this.SetProperty(() => IsDataLoading, ref _isDataLoading, value);
        }

        /// <summary>
        /// Another name of the loading state read and set by screens: the same flag as
        /// IsDataLoading, set through Wait.
        /// </summary>
        public bool IsBusy
        {
            get => _isDataLoading;
            // Goes through Wait, so setting IsBusy raises a change notification for IsDataLoading
            // only, not for IsBusy.
            set => Wait(value);
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            set => this.SetProperty(() => LoadingMessage, ref _loadingMessage, value);
        }

        public bool IsInitialized
        {
            get => _isInitialized;
            set => this.SetProperty(() => IsInitialized, ref _isInitialized, value);
        }

        public virtual string ViewUniqueIdentifier
        {
            get
            {
                // A GUID is generated on first read and kept, so the identifier stays the same for
                // the life of the model unless an override replaces it.
                if (string.IsNullOrEmpty(_viewUniqueIdentifier))
                {
                    _viewUniqueIdentifier = Guid.NewGuid().ToString();
                }

                return _viewUniqueIdentifier;
            }
        }

        /// <summary>
        /// ChangeTitle formats its parameter with this pattern: with "{0}", "Orders" stays
        /// "Orders"; an override returning "Edit {0}" turns "42" into "Edit 42".
        /// </summary>
        protected virtual string TitlePattern => "{0}";
        #endregion

        /// <summary>
        /// Shows the progress or result text of a running action in the loading message.
        /// </summary>
        protected void SetProgressMessage(string message)
        {
            LoadingMessage = message;
        }

        #region Methods

        public virtual async Task Initialize()
        {
            // Order matters: handlers are attached first, bindings then refresh all properties,
            // and only after that do Initialized listeners see IsInitialized as true.
            await InitializeInternal();
            RaisePropertiesChanged();
            OnInitialized();
        }

        public virtual void Wait(bool state = true)
        {
            // Writes the backing field directly instead of going through SetProperty, so the
            // notification is sent even when the state has not changed.
            _isDataLoading = state;
            SimpleRaisePropertyChanged("IsDataLoading", ignoreChanges: true);
        }

        public void Destroy()
        {
            // Clears the loading flag before teardown, so a busy indicator does not stay on for a
            // destroyed screen.
            Wait(state: false);
            DestroyInternal();
            RaisePropertiesChanged();
        }

        public void ChangeTitle(string titleParam)
        {
            TitleChanged?.Raise(this, new ChangeTitleEventArgs(string.Format(TitlePattern, titleParam)));
        }

        public async Task RefreshViewParams()
        {
            await RefreshViewParamsInternal();
        }

        public string CalculateHash(ViewParams viewParams = null)
        {
            if (viewParams == null)
            {
                // The parameter defaults to null, yet null is rejected, so callers must always
                // pass view params.
                throw new ArgumentNullException(nameof(viewParams));
            }
            // Unless GetHashId is overridden, the base version returns a fresh Guid, so two calls
            // with the same params give different hashes.
            return GetHashId(viewParams)?.ToString() ?? Guid.NewGuid().ToString();
        }

        public string GetHash()
        {
            // The base GetHashId() returns null, so the fallback makes a new Guid string on each
            // call; an override must return a stable id for the hash to repeat.
            return GetHashId()?.ToString() ?? Guid.NewGuid().ToString();
        }

        public virtual object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        public virtual object GetHashId()
        {
            return null;
        }

        #endregion

        #region Protected Methods

        protected virtual Task<bool> InitializeInternal()
        {
            // Always reports success; overrides that load data should call this base so the
            // exception handlers are attached.
            AttachEvents();
            return Task.FromResult(true);
        }

        protected virtual void AttachEvents()
        {
            WeakEventManager<Application, DispatcherUnhandledExceptionEventArgs>.AddHandler(Application.Current, nameof(Application.DispatcherUnhandledException), Current_DispatcherUnhandledException);
            WeakEventManager<TaskScheduler, UnobservedTaskExceptionEventArgs>.AddHandler(TaskScheduler.Current, nameof(TaskScheduler.UnobservedTaskException), TaskScheduler_UnobservedTaskException);

            // The default scheduler is also subscribed when the current one differs, so exceptions
            // from either one clear the loading flag.
            if (TaskScheduler.Current != TaskScheduler.Default)
            {
                WeakEventManager<TaskScheduler, UnobservedTaskExceptionEventArgs>.AddHandler(TaskScheduler.Default, nameof(TaskScheduler.UnobservedTaskException), TaskScheduler_UnobservedTaskException);
            }
        }

        protected void InitViewParams()
        {
            InitViewParamsInternal();
        }
        #endregion

        #region Public

        public async Task<bool> Async(Action func)
        {
            // Runs the action on the thread pool; an exception it throws comes back through the
            // await, so true only ever means the action finished.
            await Task.Run(func);
            return true;
        }

        public async Task DelayedCall(Action func, int delay = 500)
        {
            // ConfigureAwait(true) resumes on the captured context, so when called from the UI
            // thread the action runs there after the delay (500 ms by default).
            await Task.Delay(delay).ConfigureAwait(true);
            func();
        }

        public async Task DelayedCall(Func<Task> func, bool forgetFunc = true, int delay = 500)
        {
            await Task.Delay(delay);
            if (forgetFunc)
            {
                // With forgetFunc, the returned task completes without waiting for func's task,
                // and the caller does not see its exceptions; with false, the caller awaits both
                // the delay and func.
                func().Forget();
            }
            else
            {
                await func();
            }
        }
        #endregion

        public virtual void ForceChangeTitle() { }

        #region Virtual

        protected virtual Task RefreshDataInternal(bool externalRefresh = false)
        {
            return Task.CompletedTask;
        }

        public Task ExternalRefreshData()
        {
            // Passes true so an override can tell a refresh started from outside apart from
            // RefreshCommand, which passes false.
            return RefreshDataInternal(true);
        }

        public Task RefreshData()
        {
            return RefreshDataInternal();
        }

        protected virtual void InitViewParamsInternal()
        {
        }

        protected virtual Task RefreshViewParamsInternal()
        {
            return Task.CompletedTask;
        }
        #endregion
        protected void CloseWindow(Window window)
        {
            // A false from CloseWindowInternal keeps the window open and suppresses WindowClosing.
            // With a null window the event is still raised, but nothing is closed.
            if (CloseWindowInternal())
            {
                OnWindowClosing();
                window?.Close();
            }
        }

        protected virtual Task<bool> CloseMdi(IBaseChildControl window)
        {
            // A veto returns false before any teardown, so the model stays usable.
            if (!CloseWindowInternal()) return Task.FromResult(false);

            // Tears down before the navigation manager closes the window, so Destroyed fires ahead
            // of WindowClosing. Unlike Destroy, this does not clear the loading flag or refresh
            // properties.
            DestroyInternal();
            NavigationManager.CloseWindow(window, new CloseParameter() { Result = true });

            OnWindowClosing();

            return Task.FromResult(true);
        }

        protected virtual bool CloseWindowInternal()
        {
            return true;
        }

        protected void OnWindowClosing()
        {
            WindowClosing?.Raise(this, EventArgs.Empty);
        }

        protected virtual void OnInitialized()
        {
            IsInitialized = true;
            Initialized?.Raise(this, EventArgs.Empty);
        }

        protected virtual void Cancel(BaseChildControl window)
        {
            // Closes with IsCancel and, unlike CloseMdi, skips the CloseWindowInternal veto and
            // DestroyInternal.
            NavigationManager.CloseWindow(window, new CloseParameter() { IsCancel = true });
        }

        protected virtual void ShowDetailedPanel(object param = null)
        {
            IsDetailedPanelShowing = true;
        }

        protected virtual bool CanShowDetailedPanel(object arg)
        {
            return true;
        }

        protected virtual void DestroyInternal()
        {
            // Suppressed first, so property changes made during teardown do not reach the
            // bindings.
            ChangeSuppressProperty(true);

            Messenger.Unregister(this);
            // Cached commands are dropped; a command property read after this builds a new
            // command.
            CleanCommandsStack();
            WeakEventManager<Application, DispatcherUnhandledExceptionEventArgs>.RemoveHandler(Application.Current, nameof(Application.DispatcherUnhandledException), Current_DispatcherUnhandledException);

            // Removed from both the current and the default scheduler to mirror AttachEvents,
            // whichever ones were subscribed there.
            WeakEventManager<TaskScheduler, UnobservedTaskExceptionEventArgs>.RemoveHandler(TaskScheduler.Current, nameof(TaskScheduler.UnobservedTaskException), TaskScheduler_UnobservedTaskException);
            WeakEventManager<TaskScheduler, UnobservedTaskExceptionEventArgs>.RemoveHandler(TaskScheduler.Default, nameof(TaskScheduler.UnobservedTaskException), TaskScheduler_UnobservedTaskException);

            // Raised last, so listeners see a fully torn-down model.
            Destroyed?.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both handlers only clear the loading flag; they do not mark the exception handled.
        /// </summary>
        protected void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) => Wait(false);

        protected void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) => Wait(false);

        void OMS.Core.Base.IBaseViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            // Routes the interface call to the base implementation, keeping its flags for skipping
            // can-execute raises and forcing immediate execution.
            base.RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }
    }
}
