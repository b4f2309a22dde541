/*
 * Opens, finds, retitles and closes the application's screens, which are either tabs in a docking
 * MDI document group or dialog windows. SetMdiContainer wires the dock manager and must run before
 * any tab method, since they read _mdiContainer and _docManager unguarded. ShowMdi and
 * ShowDialogContainer check offline support and role access, create the view, size it from
 * UiSettingStorage, and announce order ids through SendOpen. Closing goes through _closingPanels,
 * shared by the CloseWindow overloads and DocManager_DockItemClosing, so a tab closed from code
 * skips the view's own close command. Dialogs are tracked weakly in _openedModals until closed.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Models.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.Controls;
using OMS.View.Core.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using OMS.View.Core.Helpers.Settings;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.View.Core.Windows.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Core.Navigation;

public class NavigationManager
{
    /// <summary>
    /// Source of the focused window, used as the owner of windows made by CreateWindow.
    /// </summary>
    private readonly OMS.View.Core.Helpers.AppContext _context;
    /// <summary>
    /// Shared navigation parameters. Each open takes a Clone as its own snapshot, and ShowMdi
    /// clears known keys when it only reactivates an existing tab.
    /// </summary>
    private readonly ViewParams _viewParams;
    /// <summary>
    /// The document group that holds the tabs, set by SetMdiContainer; until then tab lookups
    /// either return nothing or fail on null.
    /// </summary>
    private DocumentGroup _mdiContainer;
    private DockLayoutManager _docManager;
    private readonly UiSettingStorage _settingStorage;
    /// <summary>
    /// Container dialogs created by CreateDialogWindow, held weakly. Entries leave on
    /// WindowOnClosed, after ShowDialogContainer shows them, or when CloseWindow finds one no
    /// longer open.
    /// </summary>
    private readonly List<WeakReferenceEx<IContainerDialog>> _openedModals;
    private readonly IAppConfig _appConfig;
    private readonly SecurityManager _securityManager;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly IOfflineManager _offlineManager;
    /// <summary>
    /// Panels whose close is already under way. DocManager_DockItemClosing skips the view's close
    /// command for these, and the add-before-close guards stop a second DockController.Close on the
    /// same panel. Kept free of duplicates by AddClosingPanel.
    /// </summary>
    private readonly IList<DocumentPanel> _closingPanels;

    /// <summary>
    /// Raised only by OnContainerInitialized; this class never calls that method itself.
    /// </summary>
    public readonly FastSmartWeakEvent<EventHandler<EventArgs>> ContainerInitialized = new FastSmartWeakEvent<EventHandler<EventArgs>>();

    public NavigationManager(OMS.View.Core.Helpers.AppContext context, UiSettingStorage settingStorage,
        ViewParams viewParams, IAppConfig appConfig, SecurityManager securityManager, ISendNotificationManager sendNotificationManager, IOfflineManager offlineManager)
    {
        _context = context;
        _settingStorage = settingStorage;
        _viewParams = viewParams;
        _appConfig = appConfig;
        _securityManager = securityManager;
        _sendNotificationManager = sendNotificationManager;
        _offlineManager = offlineManager;

        // Both lists start empty; no tab or dialog is known until the container is set and
        // something is opened.
        _openedModals = new List<WeakReferenceEx<IContainerDialog>>();
        _closingPanels = new List<DocumentPanel>();
    }

    public DockLayoutManager MdiContainer => _docManager;

    /// <summary>
    /// Read by the document-tag editor's delete: when set, a dictionary record is deleted (after
    /// the user confirms) even though it is still in use; off by default.
    /// </summary>
    public bool ForceDelete { get; set; }

    /// <summary>
    /// Whether the view named by its view model may be opened. This version keeps no per-view
    /// permissions (each screen checks its roles when it opens), so any signed-in user may.
    /// </summary>
    public bool CanOpenView(string viewModelName)
    {
        // An empty or null name is refused even when a user is signed in.
        return !string.IsNullOrEmpty(viewModelName) && _securityManager.CurrentUser != null;
    }

    /// <summary>
    /// Opens the file with the program the system associates with its type.
    /// </summary>
    public Task OpenFilePath(string filePath)
    {
        // UseShellExecute makes the system pick the program from the file's type. Without it the
        // path would be started as an executable. Any failure from Process.Start is thrown here,
        // synchronously.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filePath) { UseShellExecute = true });
        // The work is synchronous, so an already completed task is returned.
        return Task.CompletedTask;
    }

    public void SetMdiContainer(DocumentGroup mdiContainer, DockLayoutManager docManager)
    {
        _mdiContainer = mdiContainer;
        _docManager = docManager;

        // Weak subscriptions, so the dock manager does not keep this instance alive. Calling this
        // again adds the same handlers to the new manager.
        WeakEventManager<DockLayoutManager, ItemCancelEventArgs>.AddHandler(_docManager, nameof(DockLayoutManager.DockItemClosing), DocManager_DockItemClosing);
        WeakEventManager<DockLayoutManager, DockOperationStartingEventArgs>.AddHandler(_docManager, nameof(DockLayoutManager.DockOperationStarting), DocManager_DockOperationStarting);
        WeakEventManager<DockLayoutManager, ItemCancelEventArgs>.AddHandler(_docManager, nameof(DockLayoutManager.DockItemStartDocking), DocManager_OnDockItemStartDocking);
        WeakEventManager<DockLayoutManager, DockItemDockingEventArgs>.AddHandler(_docManager, nameof(DockLayoutManager.DockItemEndDocking), DocManager_OnDockItemEndDocking);
    }

    public void OnContainerInitialized()
    {
        ContainerInitialized.Raise(this, EventArgs.Empty);
    }

    #region Tab/Window saving

    /// <summary>
    /// Enumerates the currently open pinned tabs in the MDI container and returns metadata
    /// suitable for persistence. Each entry stores the assembly-qualified UserControl type name,
    /// entity ID (from EditViewModel) and the current tab title.
    /// </summary>
    /// <summary>
    /// The view models of the open tabs and dialogs (their controls' DataContexts).
    /// </summary>
    public IList<object> GetOpenViewModels()
    {
        // Tabs come first, in container order, then dialogs in Application.Windows order. Closed
        // tabs and views without a DataContext are skipped.
        var result = new List<object>();
        if (_mdiContainer?.Items != null)
        {
            foreach (var item in _mdiContainer.Items)
            {
                if (item is DocumentPanel { IsClosed: false, Content: FrameworkElement { DataContext: not null } element })
                {
                    result.Add(element.DataContext);
                }
            }
        }

        if (Application.Current != null)
        {
            foreach (var window in Application.Current.Windows)
            {
                // Only container dialogs count; other windows are ignored even when they have a
                // DataContext.
                if (window is ContainerDialog dialog && dialog.GetTemplate()?.DataContext is { } dataContext)
                {
                    result.Add(dataContext);
                }
            }
        }

        return result;
    }

    public IReadOnlyList<TabSessionEntry> GetOpenTabSessions()
    {
        var result = new List<TabSessionEntry>();
        // Returns an empty list before SetMdiContainer has run.
        if (_mdiContainer?.Items == null) return result;

        foreach (var item in _mdiContainer.Items)
        {
            if (item is not DocumentPanel panel) continue;
            if (panel.IsClosed) continue;
            // Only pinned panels are persisted.
            if (!DocumentGroup.GetPinned(panel)) continue;
            if (panel.Content is not FrameworkElement element) continue;

            // The assembly-qualified name lets the control type be found again with Type.GetType
            // when the session is restored.
            var controlTypeName = element.GetType().AssemblyQualifiedName;

            // Stays null for views whose DataContext is not an EditViewModel, for example list
            // screens. A pinned edit tab for record 42 saves EntityId 42 with its caption as
            // Title.
            long? entityId = null;
            if (element.DataContext is EditViewModel editVm)
                entityId = editVm.Id;

            // The caption may be any object; ToString gives its text, and a null caption gives a
            // null title.
            var title = panel.Caption?.ToString();

            result.Add(new TabSessionEntry
            {
                ControlTypeName = controlTypeName,
                EntityId = entityId,
                Title = title
            });
        }

        return result;
    }

    /// <summary>
    /// Persists the current set of open tabs for the currently signed-in user.
    /// </summary>
    public async Task SaveCurrentTabSessions()
    {
        // Users are keyed by their id as a string. With no signed-in user, or a user without an
        // id, nothing is saved.
        var userId = _securityManager.CurrentUser?.Id?.ToString();
        if (userId == null) return;

        // ToList copies the snapshot, since the storage call takes a List.
        var sessions = GetOpenTabSessions().ToList();
        await _settingStorage.SaveTabSessions(userId, sessions);
    }

    /// <summary>
    /// Persists the given list of tab sessions for the currently signed-in user.
    /// </summary>
    public async Task SaveTabSessions(IReadOnlyList<TabSessionEntry> sessions)
    {
        var userId = _securityManager.CurrentUser?.Id?.ToString();
        if (userId == null) return;

        await _settingStorage.SaveTabSessions(userId, sessions.ToList());
    }

    /// <summary>
    /// Returns the tab sessions saved for the current user.
    /// Returns an empty list if no user is signed in.
    /// </summary>
    public List<TabSessionEntry> GetSavedTabSessions()
    {
        var userId = _securityManager.CurrentUser?.Id?.ToString();
        if (userId == null) return new List<TabSessionEntry>();

        return _settingStorage.GetTabSessions(userId);
    }

    #endregion

    public void CloseWindow(IBaseChildControl child, CloseParameter closeParameter = null)
    {
        // ToList snapshots the open panels, because closing changes the dock manager's items while
        // the loop is running.
        foreach (var panel in _docManager.GetItems().OfType<DocumentPanel>().Where(x => !x.IsClosed).ToList())
            if (Equals(panel.Content, child))
            {
                var control = panel.Content as IBaseChildControl;
                // The order view model is told of the close before the panel goes.
                // Add-before-close keeps DocManager_DockItemClosing from running the view's close
                // command again.
                SendClose(control);
                if (!_closingPanels.Contains(panel))
                {
                    AddClosingPanel(panel);
                    _docManager.DockController.Close(panel);
                }

                // Once a matching tab is found, dialogs are not searched.
                return;
            }

        for (var i = 0; i < _openedModals.Count; i++)
        {
            var window = _openedModals[i].Target;
            // Matches a dialog by the view it hosts. The window must still be in
            // Application.Windows for the DialogResult path to be taken.
            if (Equals(window.GetTemplate(), child))
            {
                var openWindow = Application.Current.Windows.OfType<ContainerDialog>().FirstOrDefault(x => Equals(x, window));
                if (openWindow != null)
                {
                    // A result already set means the dialog is closing; this stops a second close
                    // or a second close message.
                    if (openWindow.DialogResult != null)
                    {
                        return;
                    }

                    if (closeParameter != null)
                    {
                        // Setting DialogResult ends a WPF ShowDialog loop, which closes the
                        // window. IsCancel true gives false, and false gives true; a missing
                        // parameter counts as accepted.
                        window.DialogResult = !closeParameter.IsCancel;
                        window.Result = closeParameter.Result;
                    }
                    else
                    {
                        window.DialogResult = true;
                    }

                    // A cancelled close skips SendClose, so the order view model hears nothing.
                    if (closeParameter?.IsCancel != true)
                    {
                        SendClose(openWindow.GetTemplate());
                    }

                    DialogDataContextRelease.Release(openWindow);
                    return;
                }
                else
                {
                    // The tracked window is no longer among the application's windows, so it is
                    // closed directly and dropped from tracking.
                    window.Close();
                    _openedModals.RemoveAt(i);
                    return;
                }
            }
        }
    }

    public void CloseWindow(Window window, CloseParameter parameter)
    {
        // An IBaseWindow with a parameter closes through its own command, which can read the
        // stored Result. Any other case, including a null parameter, closes the window directly.
        if (window is IBaseWindow baseWindow && parameter != null)
        {
            baseWindow.Result = parameter;
            baseWindow.CloseWindowCommand?.Execute(null);
        }
        else
        {
            window.Close();
        }
    }

    public void CloseWindow(DocumentPanel panel)
    {
        // Same guard as the other overloads: the panel is marked as closing first, so the closing
        // handler tears it down without running the view's close command.
        if (!_closingPanels.Contains(panel))
        {
            AddClosingPanel(panel);
            _docManager.DockController.Close(panel);
        }
    }

    public void CloseOwnerByViewModel(object viewModel, CloseParameter closeParameter = null)
    {
        // Only the first tab whose content's DataContext equals the view model is closed, then the
        // dialog search still runs. A view model shown in both a tab and a dialog is closed in
        // both.
        foreach (var item in _mdiContainer.Items)
        {
            if (item is DocumentPanel panel)
            {
                if (EqualDataContext(panel, viewModel))
                {
                    if (panel.Content is IBaseChildControl control)
                    {
                        SendClose(control);
                    }

                    if (!_closingPanels.Contains(panel))
                    {
                        AddClosingPanel(panel);
                        _docManager.DockController.Close(item);
                    }

                    break;
                }
            }
        }

        foreach (var window in Application.Current.Windows)
        {
            if (window is ContainerDialog ownerWindow &&
                ownerWindow.GetTemplate().DataContext.Equals(viewModel))
            {
                if (closeParameter != null)
                {
                    // IsCancel true gives DialogResult false; without a parameter the dialog
                    // counts as accepted. Unlike CloseWindow by control, SendClose runs even when
                    // the close is cancelled.
                    ownerWindow.DialogResult = !closeParameter.IsCancel;
                    ownerWindow.Result = closeParameter.Result;
                }
                else
                {
                    ownerWindow.DialogResult = true;
                }

                SendClose(ownerWindow.GetTemplate());
                ownerWindow.Close();

                return;
            }
        }
    }

    public void CloseOnlineWindows()
    {
        // Walks backwards so that panels removed while closing do not shift the indices still to
        // visit.
        for (var i = _mdiContainer.Items.Count - 1; i >= 0; i--)
        {
            var item = _mdiContainer.Items[i];
            if (item is DocumentPanel panel)
            {
                // When online, OfflineCompatible is true for every type, so nothing closes. When
                // offline, only views marked with OfflineAccessAttribute stay.
                if (OfflineCompatible(panel.Content.GetType()))
                    continue;

                if (panel.Content is IBaseChildControl control)
                {
                    SendClose(control);
                    if (!_closingPanels.Contains(panel))
                    {
                        AddClosingPanel(panel);
                        _docManager.DockController.Close(item);
                    }
                }
            }
        }
    }

    public void DockAllWindows()
    {
        var floatGroups = _docManager.FloatGroups;
        if (floatGroups == null || floatGroups.Count == 0)
            return;

        // The floating items are copied first, because docking moves each one out of its float
        // group during the loop. Each is filled into the main document group.
        foreach (var item in floatGroups.Where(x => x.Items != null && x.Items.Count > 0).SelectMany(x => x.Items).ToList())
            _docManager.DockController.Dock(item, _mdiContainer, DockType.Fill);
    }

    public BaseDialogContent FindOwnerDialogByViewModel(IBaseViewModel viewModel)
    {
        foreach (var window in Application.Current.Windows)
        {
            // Matches on the dialog content's DataContext, not on the window's own.
            if (window is BaseWindow baseWindow &&
                baseWindow.Content is BaseDialogContent dialogContent &&
                dialogContent.DataContext.Equals(viewModel))
                return dialogContent;
        }

        return null;
    }

    /// <summary>
    /// Returns null when the container is unset; otherwise the first tab whose content's
    /// DataContext equals the view model.
    /// </summary>
    public DocumentPanel FindMdiChildByViewModel(object viewModel)
    {
        if (_mdiContainer?.Items == null)
            return null;

        foreach (var item in _mdiContainer.Items)
        {
            if (item is DocumentPanel panel)
            {
                if (EqualDataContext(panel, viewModel))
                    return panel;
            }
        }

        return null;
    }

    public BaseWindow FindWindowByViewModel(IBaseViewModel viewModel)
    {
        foreach (var window in Application.Current.Windows)
        {
            // Compares the window's own DataContext, so it finds windows whose view model is set
            // on the window rather than on its content.
            if (window is BaseWindow baseWindow &&
                baseWindow.DataContext.Equals(viewModel))
                return baseWindow;
        }

        return null;
    }

    public BaseWindow FindOwnerWindowByViewModel(IBaseViewModel viewModel)
    {
        foreach (var window in Application.Current.Windows)
        {
            if (window is BaseWindow baseWindow && baseWindow.Content is BaseDialogContent dialogContent &&
                dialogContent.DataContext != null && dialogContent.DataContext.Equals(viewModel))
                return baseWindow;
        }

        return null;
    }

    /// <summary>
    /// The dialog window whose hosted view shows this view model; null when it is not in a dialog.
    /// </summary>
    public ContainerDialog FindOwnerDialogWindowByViewModel(IBaseViewModel viewModel)
    {
        foreach (var window in Application.Current.Windows)
        {
            if (window is ContainerDialog dialog && dialog.GetTemplate()?.DataContext is { } dataContext &&
                dataContext.Equals(viewModel))
                return dialog;
        }

        return null;
    }

    public IBaseWindow CreateWindow<T>() where T : IBaseWindow
    {
        // Needs a public parameterless constructor on T.
        var window = (T)Activator.CreateInstance(typeof(T));
        // The focused window becomes the owner, so a dialog opens over it.
        window.Owner = _context.GetFocused();

        return window;
    }

    public async Task ShowMdi<T>(string title = null, bool? canClose = default, bool autoPin = false, bool allowMultiple = false)
        where T : BaseChildControl
    {
        // Checks run in this order: offline support, then roles, then whether a modal dialog is
        // active. Each failure raises a notification and opens nothing.
        if (!OfflineCompatible<T>())
        {
            _sendNotificationManager.Error(Dictionary.m_OfflineAccessDenied);
            return;
        }

        if (!HasAccess<T>())
        {
            _sendNotificationManager.Error(Dictionary.m_AccessDenied);
            return;
        }

        // Tabs cannot be reached behind a modal dialog, so the view is opened as a dialog instead.
        // The other arguments are then not used.
        if (IsActiveDialog())
        {
            ShowDialogContainer<T>(new OpenDialogSettings()
            {
                Title = title,
            });
            return;
        }

        DocumentPanel mdi;

        if (!allowMultiple)
        {
            // FindChild matches only a tab of exactly type T whose stored hash equals the hash
            // computed from the current view params. The same screen opened with different
            // parameters can therefore get a new tab.
            mdi = FindChild<T>();
            if (mdi != null)
            {
                await Task.Delay(100);
                _docManager.DockController.Activate(mdi);
                // Yes reloads the existing tab's parameters and data; either answer keeps the
                // existing tab and opens no new one.
                var result = MessageBox.Show(Dictionary.m_windowAlreadyOpented, _appConfig.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (((mdi.Content as BaseChildControl)?.DataContext) is IBaseViewModel viewModel)
                    {
                        await viewModel.RefreshViewParams();
                        await viewModel.ExternalRefreshData();
                    }
                }

                // These keys were set for this navigation, which is dropped. Clearing them keeps
                // them from reaching the next screen opened.
                _viewParams["Id"] = null;
                _viewParams["Ids"] = null;
                _viewParams["OrderIds"] = null;
                _viewParams["OrderItemIds"] = null;
                _viewParams["InputModel"] = null;
                _viewParams["InputParameter"] = null;
                _viewParams["InputFilterParams"] = null;
                _viewParams["SelectedBucket"] = null;
                _viewParams["SelectedTab"] = null;
                _viewParams["SearchNumber"] = null;
                _viewParams["AddNewSearch"] = null;

                return;
            }

            mdi = null;
        }

        // Snapshot taken before the flag reset, and later passed to SendOpen. The flag is reset so
        // that only a close asked for during this opening is acted on at the end.
        var viewParams = _viewParams.Clone();
        _viewParams.SetWindowCloseAfterNavigate(false);
        var control = (T)Activator.CreateInstance(typeof(T));
        var isDelayed = control is IDelayedWindow;
        // The tab closes through its view model's CloseMdi (a delayed view's DataContext comes later; the binding follows it).
        control.SetBinding(BaseChildControl.CloseWindowCommandProperty, nameof(BaseViewModel.CloseMdiCommand));

        // The view's own defaults are written to storage first. curSize holds the stored current
        // size and state, while defaultSize holds the sizing and close rules.
        _settingStorage.UpdateUiDefault(typeof(T), control.DefaultWidth, control.DefaultMinWidth, control.DefaultMaxWidth, control.DefaultHeight,
            control.DefaultMinHeight, control.DefaultMaxHeight, control.Resizable, control.CanMinimize, control.CanMaximize, control.CanClose,
            control.ShowWindowHeader);
        var curSize = _settingStorage[typeof(T)];
        var defaultSize = _settingStorage.GeUiDefault(typeof(T));
        var state = curSize.WindowState;
        // A tab is never restored minimized; a minimized stored state reopens as normal.
        if (state == WindowState.Minimized) state = WindowState.Normal;

        var newMdi = new DocumentPanel()
        {
            AllowSizing = defaultSize.Resizable,
            AllowMaximize = defaultSize.CanMaximize,
            AllowMinimize = defaultSize.CanMinimize,
            AllowClose = canClose ?? defaultSize.CanClose,
        };

        mdi = newMdi;
        // The panel is added and activated before it has content or a title.
        _docManager.DockController.AddItem(mdi, _mdiContainer, DockType.Fill);
        _docManager.DockController.Activate(mdi);

        if (autoPin)
        {
            DocumentGroup.SetPinned(mdi, true);
        }

        SetMdiTitle(mdi, title ?? "SquidERP");

        // Views without a header are always shown maximized. Otherwise the stored state decides,
        // and anything other than Maximized gives Normal.
        if (!defaultSize.ShowWindowHeader)
        {
            mdi.MDIState = MDIState.Maximized;
        }
        else
        {
            mdi.MDIState = state == WindowState.Maximized ? MDIState.Maximized : MDIState.Normal;
        }

        if (!isDelayed)
        {
            mdi.Content = control;
        }
        else
        {
            // A delayed view shows a loading panel until AttachDelayedChild swaps in the view.
            var loadingPanel = new LoadingPanel();
            mdi.Content = loadingPanel;
            loadingPanel.IsLoading = true;
        }

        SendOpen(control, viewParams);

        if (isDelayed)
        {
            // Runs without being awaited, so ShowMdi returns while the delayed view still
            // initializes; its title subscription happens there.
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(AttachDelayedChild(mdi, control as IDelayedWindow));
        }
        else
        {
            // Title changes from the view model retitle the tab; the subscription is removed in
            // DocManager_DockItemClosing.
            GetDataContext<IBaseViewModel>(mdi)?.TitleChanged.Add(NavigationManager_TitleChanged);
        }

        // The offline state may have changed during the awaits above. The new tab is then closed
        // right after it was added, as it is when its view model asked for it while starting.
        if (!OfflineCompatible<T>() || _viewParams.WindowCloseAfterNavigate)
        {
            _viewParams.SetWindowCloseAfterNavigate(false);
            CloseWindow(mdi);
        }
    }

    public async Task AttachDelayedChild(DocumentPanel mdi, IDelayedWindow control)
    {
        if (control != null)
        {
            // The view builds itself, given the panel, before it becomes the tab's content.
            await control.ExecuteInitializeComponent(mdi);

            // The loading panel gives way to the delayed view itself, the tab's content as it is
            // for a view that is not delayed (closing and finding the tab read it as the view).
            var panel = (FrameworkElement)control;
            mdi.Content = panel;
            (control as IBaseWindowEvents)?.AfterInit?.Raise(panel, EventArgs.Empty);
            GetDataContext<IBaseViewModel>(mdi)?.TitleChanged.Add(NavigationManager_TitleChanged);
        }
    }

    public bool? ShowDialog<T>(T window) where T : IBaseWindow
    {
        // Shows the given window modally and returns its DialogResult; no access or offline checks
        // are made here.
        return window.ShowDialog();
    }

    public async Task<TResult> ShowDialogControl<TParam, TResult, TDialog>(TParam param = default, string title = null, string message = null,
        string subMessage = null, bool usePosStyle = false, bool usePosNoteStyle = false)
    {
        // Same checks as ShowMdi; on failure the caller gets default(TResult), which for a
        // reference type is null.
        if (!OfflineCompatible<TDialog>())
        {
            _sendNotificationManager.Error(Dictionary.m_OfflineAccessDenied);
            return default;
        }

        if (!HasAccess<TDialog>())
        {
            _sendNotificationManager.Error(Dictionary.m_AccessDenied);
            return default;
        }

        // The dialog type is passed as a Type and created inside DialogControl, not here.
        var control = new DialogControl<TResult>(typeof(TDialog));

        return await control.ShowDialog(param, title, message, usePosStyle, usePosNoteStyle, subMessage);
    }

    /// <summary>
    /// Shows the control, a view that is no dialog content, in a dialog container, which the caller
    /// waits for, and returns its result. The view reads its input from the view parameters, so
    /// param is not handed to it.
    /// </summary>
    public Task<TResult> ShowControl<TParam, TResult, TControl>(TParam param = default, string title = null) where TControl : IBaseChildControl
    {
        // Blocks until the dialog closes. A result of any other type, or a refused open, gives
        // default(TResult).
        return Task.FromResult(ShowDialogContainer<TControl>(new OpenDialogSettings { Title = title }).OutputResult is TResult result ? result : default);
    }

    public DialogResult ShowDialogContainer<T>(OpenDialogSettings dialogSettings = null) where T : IBaseChildControl
    {
        if (!OfflineCompatible<T>())
        {
            _sendNotificationManager.Error(Dictionary.m_OfflineAccessDenied);
            // A refused open returns Result false with no OutputResult, just like a dialog the
            // user cancelled.
            return new DialogResult
            {
                Result = false,
            };
        }

        if (!HasAccess<T>())
        {
            _sendNotificationManager.Error(Dictionary.m_AccessDenied);
            return new DialogResult
            {
                Result = false,
            };
        }

        IContainerDialog window = CreateDialogWindow<T>(dialogSettings);

        // A modal dialog returns its DialogResult once closed. With ShowDialog false, Show returns
        // at once, result stays false and OutputResult is read right after showing.
        bool? result = false;
        if (dialogSettings == null || dialogSettings.ShowDialog)
        {
            result = window.ShowDialog();
        }
        else
        {
            window.Show();
        }

        // After a modal dialog closes, WindowOnClosed has usually removed the entry already, so
        // the index is -1. With Show, the window leaves tracking here while still open.
        var index = _openedModals.FindIndex(x => x.Target == window);
        if (index != -1)
        {
            _openedModals.RemoveAt(index);
        }

        return new DialogResult
        {
            Result = result,
            OutputResult = window.Result
        };
    }

    private IContainerDialog CreateDialogWindow<T>(OpenDialogSettings dialogSettings) where T : IBaseChildControl
    {
        ICloseConfirmationWindow confirmationWindow;
        // Snapshot of the shared params for SendOpen, as in ShowMdi.
        var viewParams = _viewParams.Clone();
        var control = (T)Activator.CreateInstance(typeof(T));
        var isDelayed = control is IDelayedWindow;
        // A caller-given view model replaces whatever the view set itself. OwnsDataContext then
        // says whether the dialog releases it on close, by default yes.
        if (dialogSettings?.DataContext != null)
        {
            control.DataContext = dialogSettings.DataContext;
        }

        _settingStorage.UpdateUiDefault(typeof(T), control.DefaultWidth, control.DefaultMinWidth, control.DefaultMaxWidth, control.DefaultHeight,
            control.DefaultMinHeight, control.DefaultMaxHeight, control.Resizable, control.CanMinimize, control.CanMaximize, control.CanClose,
            control.ShowWindowHeader);
        var size = _settingStorage.GeUiDefault(typeof(T));
        var window = new ContainerDialog();
        // Tracked weakly, so that CloseWindow, ChangeTitle and ChangeTitleByViewModel can find the
        // dialog.
        _openedModals.Add(new WeakReferenceEx<IContainerDialog>(window));
        window.OwnsDataContext = dialogSettings?.OwnsDataContext ?? true;
        window.CanMaximize = size.CanMaximize;
        window.CanMinimize = size.CanMinimize;
        window.CanClose = size.CanClose;
        window.Height = size.Height;
        window.Width = size.Width;

        window.SetTemplate(control);

        window.SetTitle(dialogSettings?.Title ?? "SquidERP");
        // Dialogs take the stored window state, minimized included, unlike tabs in ShowMdi.
        window.WindowState = size.WindowState;

        window.ResizeMode = size.Resizable ? ResizeMode.CanResize : ResizeMode.NoResize;

        // Minimums are applied only when stored; otherwise the window's own defaults stay.
        if (size.MinWidth.HasValue)
        {
            window.MinWidth = size.MinWidth.Value;
        }

        if (size.MinHeight.HasValue)
        {
            window.MinHeight = size.MinHeight.Value;
        }

        if (dialogSettings?.Maximized == true)
        {
            // Maximize on request if either the view or its stored defaults allow it.
            if (control.CanMaximize || size.CanMaximize)
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        var hasCloseConfirmation = control is ICloseConfirmationWindow;
        WeakEventManager<ContainerDialog, EventArgs>.AddHandler(window, nameof(window.Closed), WindowOnClosed);
        if (isDelayed)
        {
            // Delayed views initialize without being awaited, so the dialog can be shown before
            // they finish.
            _ = window.AttachDelayedChild(control as IDelayedWindow);
        }

        SendOpen(control, viewParams);

        if (hasCloseConfirmation)
        {
            confirmationWindow = control as ICloseConfirmationWindow;
            WeakEventManager<ContainerDialog, System.ComponentModel.CancelEventArgs>.AddHandler(window, nameof(ContainerDialog.Closing), (_, args) =>
            {
                // A view model with ForceClose set closes without the question. Otherwise No
                // cancels the close, and Yes with CloseApplication shuts the whole application
                // down.
                if (((control.DataContext as ICloseConfirmationViewModel)?.ForceClose) != true)
                {
                    var result = MessageBox.Show(confirmationWindow.Message, "SquidERP", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result != MessageBoxResult.Yes)
                    {
                        args.Cancel = true;
                    }
                    else
                    {
                        if (confirmationWindow.CloseApplication)
                        {
                            Application.Current.Shutdown();
                        }
                    }
                }
                // The data context is released only when the close goes ahead; a cancelled close
                // keeps the dialog usable.
                if (!args.Cancel)
                {
                    DialogDataContextRelease.Release(window);
                }
            });
        }

        return window;
    }

    private void WindowOnClosed(object sender, EventArgs e)
    {
        var wn = sender as ContainerDialog;
        if (wn == null) return;

        // Drops the dialog from tracking; -1 means ShowDialogContainer removed it already.
        var index = _openedModals.FindIndex(x => Equals(x.Target, wn));
        if (index != -1)
        {
            _openedModals.RemoveAt(index);
        }

        // The hosted view is disposed only if it implements IDisposable.
        var control = wn.GetTemplate();
        if (control is IDisposable)
        {
            (control as IDisposable)?.Dispose();
        }

        DialogDataContextRelease.Release(wn);

        // Unsubscribes so the closed dialog keeps no handler pointing at this manager.
        WeakEventManager<ContainerDialog, EventArgs>.RemoveHandler(wn, nameof(wn.Closed), WindowOnClosed);
    }

    public void ChangeTitle(IBaseChildControl window, string newTitle)
    {
        // A tracked dialog is found through its Content being the view's parent; with no match,
        // nothing changes.
        var element = _openedModals.FirstOrDefault(x => Equals(x.Target.Content, window.Parent));

        if (element != null)
            element.Target.Title = newTitle;
    }

    public void ChangeTitleByViewModel(object viewModel, string newTitle)
    {
        // Dialogs are tried first, by the DataContext of their content. A match there returns
        // without touching tabs.
        var modal = _openedModals.FirstOrDefault(x => (x.Target.Content as FrameworkElement)?.DataContext?.Equals(viewModel) == true);

        if (modal != null)
        {
            modal.Target.Title = newTitle;
            return;
        }

        // For tabs this compares the layout item's own DataContext, not the content's as
        // FindMdiChildByViewModel does.
        var mdl = _mdiContainer.Items.FirstOrDefault(x => x.DataContext.Equals(viewModel));
        if (mdl != null)
        {
            mdl.Caption = newTitle;
        }
    }

    public bool? ShowDialog<T>() where T : IBaseWindow
    {
        // Created with the focused window as owner, then shown modally.
        var window = CreateWindow<T>();
        return window.ShowDialog();
    }

    public void Show<T>() where T : IBaseWindow
    {
        var window = CreateWindow<T>();
        window.Show();
    }

    public bool IsActiveDialog()
    {
        var mainWindow = Application.Current.MainWindow;

        // SingleOrDefault throws if more than one container dialog reports itself active.
        var activeContainerDialog = Application.Current.Windows.OfType<ContainerDialog>().SingleOrDefault(x => x.IsActive);
        BaseWindow activeDialog = null;

        // Remembers the first modal BaseWindow other than the main window. It is used only when no
        // container dialog is active.
        foreach (var window in Application.Current.Windows)
        {
            if (window is BaseWindow dialogWindow &&
                dialogWindow.IsModal() && dialogWindow != mainWindow)
            {
                activeDialog = dialogWindow;
                break;
            }
        }

        if (activeContainerDialog != null)
        {
            // An active container dialog decides alone; a modeless one gives false even when
            // another modal window is open.
            return activeContainerDialog.IsModal();
        }

        return activeDialog != null && activeDialog.IsModal();
    }

    public async Task CloseActiveWindow()
    {
        // Does nothing unless the active dock item is a tab whose view allows closing.
        if (!(_docManager.ActiveDockItem is DocumentPanel mdi) ||
            !(mdi.Content is IBaseChildControl control) || !control.CanClose)
        {
            return;
        }

        // Views whose view model handles Esc for orders close through CloseOrder, which decides
        // whether the tab actually closes.
        if (control.DataContext is IHandleEscOrder handleEscOrderControl)
        {
            await handleEscOrderControl.CloseOrder(control);
            return;
        }

        CloseWindow(mdi);
    }

    public IBaseChildControl GetActiveWindowBaseControl()
    {
        // Returns null when the active dock item is not a tab, for example a floating tool panel.
        if (!(_docManager.ActiveDockItem is DocumentPanel mdi))
        {
            return null;
        }

        return mdi.Content as IBaseChildControl;
    }

    protected DocumentPanel FindChild<T>() where T : BaseChildControl
    {
        foreach (var item in _mdiContainer.Items)
        {
            if (item is DocumentPanel panel)
            {
                // Exact type match, so a subclass of T does not count.
                if (panel.Content is IBaseChildControl children &&
                    children.GetType() == typeof(T))
                {
                    // The comparison uses the same hash methods on both sides: the stored one and
                    // one computed from a copy of the current view params.
                    if (children.GetHash().Equals(children.CalculateHash(_viewParams.Clone())))
                    {
                        return panel;
                    }
                }
            }
        }

        return null;
    }

    protected void SendOpen(IBaseChildControl content, ViewParams viewParams)
    {
        // Only order view models are told of an open, and only when the view yields an id from the
        // given parameters.
        if (content.DataContext is IOrderViewModel control)
        {
            var id = content.GetId(viewParams);
            if (id.HasValue)
            {
                control.SendOpenCommand?.Execute(id);
            }
        }
    }

    protected void SendClose(IBaseChildControl child)
    {
        if (child.DataContext is IOrderViewModel childControl)
        {
            // The id is read without parameters here, unlike SendOpen, and SendCloseCommand is
            // called without a null check.
            var id = child.GetId();
            if (id.HasValue)
            {
                childControl.SendCloseCommand.Execute(id);
            }
        }
    }

    protected virtual bool HasAccess(object obj)
    {
        return HasAccess(obj.GetType());
    }

    protected virtual bool HasAccess<T>()
    {
        var type = typeof(T);
        return HasAccess(type);
    }

    protected virtual bool HasAccess(Type type)
    {
        // Inherited attributes count as well. A type with no RoleAccessAttribute is open to
        // everyone.
        var attrList = type.GetCustomAttributes(true).OfType<RoleAccessAttribute>().ToList();
        if (attrList == null || !attrList.Any())
            return true;

        // Every attribute must pass: with two attributes, a user meeting only one is refused.
        var roles = _securityManager.CurrentUser.Roles.ToArray();
        foreach (var attr in attrList)
        {
            if (!attr.IsInRole(roles))
                return false;
        }

        return true;
    }

    protected virtual bool OfflineCompatible(object obj)
    {
        return OfflineCompatible(obj.GetType());
    }

    protected virtual bool OfflineCompatible<T>()
    {
        var type = typeof(T);
        return OfflineCompatible(type);
    }

    protected virtual bool OfflineCompatible(Type type)
    {
        // Online, every view is allowed. Offline, only types carrying OfflineAccessAttribute are.
        if (!_offlineManager.IsOffline)
        {
            return true;
        }

        var attrList = type.GetCustomAttributes(true).OfType<OfflineAccessAttribute>().ToList();
        if (attrList == null || !attrList.Any())
            return false;

        return true;
    }

    private void NavigationManager_TitleChanged(object sender, ChangeTitleEventArgs e)
    {
        // A control as sender retitles its tracked dialog.
        if (sender is IBaseChildControl window)
            ChangeTitle(window, e.NewTitle);

        // The sender is also matched as a view model against the tabs, so a view model can retitle
        // its tab.
        var mdi = FindMdiChildByViewModel(sender);
        if (mdi != null)
            SetMdiTitle(mdi, e.NewTitle);
    }

    private void SetMdiTitle(DocumentPanel panel, string title)
    {
        // The same text goes to the caption, tooltip, footer description and description.
        panel.Caption = title;
        panel.ToolTip = title;
        panel.FooterDescription = title;
        panel.Description = title;
    }

    private object GetDataContext(BaseLayoutItem item)
    {
        return GetDataContext<object>(item);
    }

    private T GetDataContext<T>(BaseLayoutItem item) where T : class
    {
        // Null for anything that is not a tab hosting a FrameworkElement, or when the DataContext
        // is not a T.
        if (item is not DocumentPanel panel) return null;
        if (panel.Content is not FrameworkElement element) return null;
        return element.DataContext as T;
    }

    private bool EqualDataContext(BaseLayoutItem item, object vm)
    {
        // Null on either side never matches, so a tab without a view model is never taken for a
        // null view model.
        if (item == null || vm == null) return false;
        var context = GetDataContext(item);
        if (context == null) return false;
        return context.Equals(vm);
    }

    private void DocManager_DockOperationStarting(object sender, DockOperationStartingEventArgs e)
    {
        // Only floating is checked. Tabs that cannot be closed, by their view's defaults or by the
        // panel, are kept docked.
        if (e.DockOperation != DockOperation.Float) return;
        if (e.Item is DocumentPanel panel)
        {
            var size = _settingStorage.GeUiDefault(panel.Content.GetType());

            if (!size.CanClose || !panel.AllowClose)
            {
                e.Cancel = true;
                return;
            }

            // A floated tab opens at the view's default size from storage.
            panel.FloatSize = new Size(size.Width, size.Height);
        }
    }

    private void DocManager_OnDockItemStartDocking(object sender, ItemCancelEventArgs e)
    {
        if (e.Item is DocumentPanel panel)
        {
            var size = _settingStorage.GeUiDefault(panel.Content.GetType());

            var width = 0;
            var height = 0;
            // Size from the minimum when set, otherwise the default. MinWidth 800 and Width 1200
            // give 800; no MinWidth and Width 1200 give 1200. MinWidth 0 with Width 1200 passes
            // the test but still gives 0, and nothing set gives 0 by 0.
            if ((size.MinWidth.HasValue && size.MinWidth.Value > 0)
                || size.Width > 0)
            {
                width = size.MinWidth ?? size.Width;
                height = size.MinHeight ?? size.Height;
            }

            panel.FloatSize = new Size(width, height);
            // The same values also become the panel's minimum size while it is being docked.
            panel.MinWidth = width;
            panel.MinHeight = height;
        }
    }

    private void DocManager_OnDockItemEndDocking(object sender, DockItemDockingEventArgs e)
    {
        if (e.Item is DocumentPanel panel)
        {
            // Docking is over, so the float size and minimums set at the start are reset to zero.
            panel.FloatSize = new Size(0, 0);
            panel.MinWidth = 0;
            panel.MinHeight = 0;
        }
    }

    /// <summary>
    /// async void: the dock manager sees only what happens before the first await, so a close that
    /// waits must cancel the event at once and remove the panel itself later.
    /// </summary>
    private async void DocManager_DockItemClosing(object sender, ItemCancelEventArgs e)
    {
        var panel = e.Item as DocumentPanel;
        var vm = GetDataContext<IBaseViewModel>(e.Item);
        var child = panel?.Content;
        if (!(child is IBaseChildControl control))
        {
            // Content that is not a child view, including null, needs no teardown. The close is
            // left to the dock manager.
            RemoveClosingPanel(panel);
            return;
        }

        // A panel closed from code is already in the list, so the view's close command is skipped
        // and teardown runs straight away.
        if (!_closingPanels.Contains(panel))
        {
            if (control.CloseWindowCommand != null)
            {
                if (control.CloseWindowCommand is AsyncDelegateCommand<IBaseChildControl> asyncCommand)
                {
                    try
                    {
                        // Marked as closing before the await. A close the command asks for
                        // meanwhile then finds the panel already closing and does nothing.
                        AddClosingPanel(panel);
                        e.Handled = true;
                        e.Cancel = true;
                        // Anything other than true keeps the tab. The finally block still unmarks
                        // it, so a later close can ask again.
                        if (await asyncCommand.ExecuteAsync(control) != true)
                        {
                            return;
                        }
                    }
                    finally
                    {
                        RemoveClosingPanel(panel);
                    }
                }
                else
                {
                    // A synchronous command cannot refuse; teardown always follows it.
                    control.CloseWindowCommand.Execute(control);
                }
            }
        }

        // The view model is detached and destroyed before the panel is emptied and removed from
        // the dock manager.
        vm?.TitleChanged.Remove(NavigationManager_TitleChanged);
        vm?.Destroy();

        if (panel.Content != null)
            panel.Content = null;

        _docManager.DockController.RemovePanel(panel);
        // Disposes the dock manager's closed-panel list, so closed tabs are not kept for
        // reopening.
        _docManager.ClosedPanels.Dispose();
        control.CloseWindowCommand = null;
        control.AfterCloseAction();
        control.Dispose();
        // Unmarked last, so a close started during teardown finds the panel still closing.
        RemoveClosingPanel(panel);
    }

    /// <summary>
    /// Opens each given transaction in its own screen, by its business object type and id, in list order.
    /// </summary>
    public async Task EditTransaction(IList<OMS.Models.Shared.IdEntityTypeDto> transactions)
    {
        // The helper is resolved on every call. The transactions open one after another, each
        // awaited before the next.
        var transactionNavigationHelper = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<ITransactionNavigationHelper>();
        foreach (var transaction in transactions)
        {
            await transactionNavigationHelper.OpenTransaction(transaction.BusinessObjectType, transaction.Id);
        }
    }

    /// <summary>
    /// Reloads the lists open in the MDI container other than the given view model's own screen, so
    /// they show what it has just stored.
    /// </summary>
    public void ReloadData(object viewModel)
    {
        if (_mdiContainer?.Items == null) return;

        // Snapshot of the open tabs. Only list view models are refreshed, and the caller's own is
        // skipped by reference.
        foreach (var item in _mdiContainer.Items.OfType<DocumentPanel>().Where(x => !x.IsClosed).ToList())
        {
            if (GetDataContext(item) is OMS.ViewModels.Core.Base.Interfaces.IListViewModel and IBaseViewModel list && !ReferenceEquals(list, viewModel))
            {
                // Refreshes run without being awaited, so they can overlap and this method returns
                // before they finish.
                list.ExternalRefreshData().Forget();
            }
        }
    }

    private void AddClosingPanel(DocumentPanel panel)
    {
        if (!_closingPanels.Contains(panel))
        {
            _closingPanels.Add(panel);
        }
    }

    private void RemoveClosingPanel(DocumentPanel panel)
    {
        // Counts the occurrences first, then removes that many, so the panel leaves the list
        // entirely even if it was added more than once.
        var count = _closingPanels.Count(x => x == panel);
        for (int i = 0; i < count; i++)
        {
            _closingPanels.Remove(panel);
        }
    }
}
