/*
 * Main shell window. It registers its docking document container with the navigation manager and
 * tracks open dialogs as name/control pairs, showing Overlay while any are open. DialogOpened and
 * DialogClosed add and remove entries and refresh the overlay, and ManuallyClose closes every
 * dialog with a given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using Microsoft.Scripting.Utils;
using OMS.Core.Base;
using OMS.UserControls.Notification;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Controls.Notification.Controls;
using OMS.View.Core.Windows.Base;
using OMS.Windows;

namespace OMS;

public partial class MainWindow : BaseWindow, IOwnerWindow
{
    /// <summary>
    /// Duplicates are allowed, so the same name opened twice produces two entries.
    /// </summary>
    private readonly IList<KeyValuePair<string, BaseDialogControl>> _openedDialogs;

    public MainWindow()
    {
        InitializeComponent();
        ViewModels.Core.Locators.DependencyLocatorBase.DependencyContainer.Resolve<ViewModels.Core.Navigation.NavigationManager>().SetMdiContainer(DocumentContainer, DocManager);
        _openedDialogs = new List<KeyValuePair<string, BaseDialogControl>>();
    }

    /// <summary>
    /// Minimizing the main window also minimizes every floating dock group.
    /// </summary>
    protected override void OnStateChanged(EventArgs e)
    {
        base.OnStateChanged(e);
        if (WindowState == WindowState.Minimized)
            foreach (var group in DocManager.FloatGroups)
                group.FloatState = FloatState.Minimized;
    }

    public void DialogOpened(string name, BaseDialogControl content)
    {
        _openedDialogs.Add(new KeyValuePair<string, BaseDialogControl>(name, content));
        CheckDialogs();
    }

    public void DialogClosed(string name, BaseDialogControl content)
    {
        // An entry must match both the name and the control. Only the first match is removed, and
        // a pair that was never registered is ignored.
        var dialogClosedIndex = _openedDialogs.FindIndex(x => x.Key.Equals(name) && x.Value.Equals(content));
        if (dialogClosedIndex < 0)
            return;
        _openedDialogs.RemoveAt(dialogClosedIndex);
        CheckDialogs();
    }


    public void ManuallyClose(string name)
    {
        // Iterates over a snapshot, because DialogClosed removes entries from the list during the
        // loop.
        foreach (var item in _openedDialogs.Where(x => x.Key.Equals(name)).ToList()) //.ToList for enumeration was modified; Collection has been edited while being enumerated, so
        {
            // Completes each dialog with a null result before its entry is removed.
            item.Value.SetResult(null);
            DialogClosed(item.Key, item.Value);
        }
    }

    protected override void Destroy()
    {
        (DataContext as IBaseViewModel)?.Destroy();
        base.Destroy();
    }

    private void CheckDialogs()
    {
        // The overlay is visible while at least one dialog entry remains.
        Overlay.Visibility = _openedDialogs.Any() ? Visibility.Visible : Visibility.Collapsed;
    }
}
