/*
 * Hosts one seller account's marketplace portal inside a WPF window with an embedded WebView2
 * browser, plus a toolbar for auto login, history navigation and marketplace-specific order
 * automation. The constructor builds the layout and wires every handler, and the Loaded event then
 * runs Init, which creates a per-account browser profile, attaches the WebView2 events and opens
 * the portal. workflowCancellation and onlineWorkflowBusy together act as a single busy flag that
 * reload, both workflows, status sync and login notes all check. The labelDownload task lets a
 * running workflow await the next PDF that the download handler saves. The browserReady, pageReady
 * and navigationStarted tasks let the two image-fetch methods wait for the browser and page before
 * scripting it.
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Oms.Domain;
using Oms.Infrastructure;

namespace Oms.Desktop;

public sealed class PortalWindow : Window
{
    /// <summary>
    /// Its Marketplace picks the start page, the toolbar buttons and the allowed login domain; its
    /// Id keys the browser profile folder and the credential vault entry.
    /// </summary>
    private readonly SellerAccount account;
    private readonly WebView2 browser = new();
    /// <summary>
    /// Assigned only for Meesho accounts opened with a workspace; DownloadReadyToShipLabelsAsync
    /// throws while it is null.
    /// </summary>
    private Func<CancellationToken, Task<MeeshoDownloadResult>>? readyLabelsWorkflow;
    /// <summary>
    /// A workflow installs a fresh task here just before it triggers a label download; the download
    /// handler captures it for PDF downloads and completes it with the saved path or a
    /// LabelDownloadException. Every workflow path sets it back to null when it finishes.
    /// </summary>
    private TaskCompletionSource<string>? labelDownload;
    /// <summary>
    /// Non-null exactly while a button-started workflow runs, so it doubles as the busy flag that
    /// reload, status sync and the other buttons check.
    /// </summary>
    private CancellationTokenSource? workflowCancellation;
    private Button? meeshoWorkflowButton;
    /// <summary>
    /// Busy flag for the ready-to-ship label run, which uses its caller's token instead of its own
    /// CancellationTokenSource.
    /// </summary>
    private bool onlineWorkflowBusy;
    /// <summary>
    /// True only while the Flipkart workflow waits for a label; the download handler then reports
    /// the file to `downloaded` with a false flag, because the workflow handles that file itself.
    /// </summary>
    private bool pdfImportByApp;
    private Button? autoLoginButton;
    /// <summary>
    /// Cached copy of the vault's auto-login setting, flipped by the toolbar button; every
    /// auto-login path returns early while it is false.
    /// </summary>
    private bool autoLoginEnabled;
    private TextBlock? portalNote;
    /// <summary>
    /// Background mode: the window stays invisible and its Closing handler never turns a close into
    /// a hide.
    /// </summary>
    private readonly bool startHidden;
    /// <summary>
    /// Set only by ClosePermanently so the Closing handler lets the close go through instead of
    /// hiding the window.
    /// </summary>
    private bool closePermanently;
    /// <summary>
    /// Completed once after Init: true when WebView2 started, false when it failed. It is never
    /// replaced, so later waiters get the result at once.
    /// </summary>
    private readonly TaskCompletionSource<bool> browserReady =
        new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// Replaced by the navigation-start handler once completed and then completed with the next
    /// navigation's success flag. Readers must read the field at the moment they wait, or they may
    /// see an older page's result.
    /// </summary>
    private TaskCompletionSource<bool> pageReady =
        new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// Follows the same replace-then-complete pattern as pageReady, but completes as soon as a
    /// navigation starts.
    /// </summary>
    private TaskCompletionSource<bool> navigationStarted =
        new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// Started by StartStatusSync, and only when a workspace was supplied.
    /// </summary>
    private readonly DispatcherTimer statusSyncTimer =
        new() { Interval = TimeSpan.FromSeconds(30) };
    /// <summary>
    /// Keeps a timer tick and a navigation-completed event from running two status reads at once.
    /// </summary>
    private bool capturingStatus;

    /// <summary>
    /// Without the flag, the Closing handler would only hide a visible window while the main window
    /// is loaded.
    /// </summary>
    public void ClosePermanently()
    {
        closePermanently = true;
        Close();
    }

    /// <summary>
    /// Start page for each marketplace; any value outside the three cases falls back to the Amazon
    /// orders page. IsLoginHost derives the allowed login domain from these hosts, so changing a
    /// host here also changes which sites may receive stored credentials.
    /// </summary>
    public static string PortalUrl(Marketplace market) => market switch
    {
        Marketplace.Meesho => "https://supplier.meesho.com/panel/v3/new/growth/s7ohf/home",
        Marketplace.Flipkart => "https://seller.flipkart.com/",
        Marketplace.Amazon => "https://sellercentral.amazon.in/orders-v3?page=1",
        _ => "https://sellercentral.amazon.in/orders-v3?page=1"
    };

    /// <summary>
    /// `downloaded` gets each saved file path and a flag that is true only when a workflow awaited
    /// the PDF and will not import it itself. A null workspace removes both automation buttons and
    /// status sync.
    /// </summary>
    public PortalWindow(
        SellerAccount account,
        string dataRoot,
        Action<string, bool> downloaded,
        WorkspaceStore? workspace = null,
        Action? refreshed = null,
        Action<IReadOnlyList<string>>? documentImported = null,
        bool startHidden = false,
        Action? autoPrintLabels = null)
    {
        this.account = account;
        this.startHidden = startHidden;
        // A background window starts fully transparent, with no taskbar entry and without taking
        // focus, so the portal can load unseen.
        if (startHidden)
        {
            Opacity = 0;
            ShowInTaskbar = false;
            ShowActivated = false;
        }
        Title = $"{account.Marketplace} • {account.Name} • Seller portal";
        Width = 1250;
        Height = 850;
        WindowState = startHidden ? WindowState.Normal : WindowState.Maximized;

        // The note is docked to the bottom and the toolbar to the top; the browser is added last,
        // so DockPanel's default last-child fill gives it the remaining space.
        var layout = new DockPanel();
        var note = new TextBlock
        {
            Text = "Sign in directly to your marketplace. Process orders here, then download reports / labels. All downloads go to your normal Windows Downloads folder.",
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(12)
        };
        // Kept in a field so AutoLoginNote and the login handlers outside the constructor can
        // write status text.
        portalNote = note;
        DockPanel.SetDock(note, Dock.Bottom);
        layout.Children.Add(note);
        var toolbar = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Margin = new Thickness(10, 5, 10, 5)
        };
        DockPanel.SetDock(toolbar, Dock.Top);
        layout.Children.Add(toolbar);
        layout.Children.Add(browser);
        Content = layout;

        var normalBackground = new SolidColorBrush(Color.FromRgb(239, 241, 245));
        var normalForeground = new SolidColorBrush(Color.FromRgb(35, 43, 58));
        var activeBackground = new SolidColorBrush(Color.FromRgb(67, 40, 180));
        // Shows a button as active (a running workflow or enabled auto login) or normal by
        // swapping its background, foreground and border brushes.
        Action<Button, bool> setNavigationState = (button, active) =>
        {
            button.Background = active ? activeBackground : normalBackground;
            button.Foreground = active ? Brushes.White : normalForeground;
            button.BorderBrush = active
                ? activeBackground
                : new SolidColorBrush(Color.FromRgb(197, 202, 213));
        };

        // Factory for the toolbar buttons; a null margin gives the default 8-pixel gap on the
        // right, and every button starts in the normal style.
        Func<object, string, Thickness?, Button> navigationButton = (content, tooltip, margin) =>
        {
            var result = new Button
            {
                Content = content,
                Padding = new Thickness(12, 6, 12, 6),
                Margin = margin ?? new Thickness(0, 0, 8, 0),
                ToolTip = tooltip,
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center,
                Height = 34
            };
            setNavigationState(result, false);
            return result;
        };

        // Reads false when the credential vault cannot be queried, so the window still opens with
        // auto login shown as off.
        autoLoginEnabled = SafeAutoLoginState();
        var autoLogin = navigationButton("Auto Login", "Toggle automatic sign-in using Windows Credential Manager", null);
        autoLoginButton = autoLogin;
        setNavigationState(autoLogin, autoLoginEnabled);
        toolbar.Children.Add(autoLogin);

        // The flag and the highlight change only after the vault call succeeds, so a vault error
        // leaves the button matching the old state and only updates the note.
        autoLogin.Click += (_, _) =>
        {
            var enable = !autoLoginEnabled;
            try
            {
                if (enable)
                {
                    // The account name is passed as the user only when it contains '@'; otherwise
                    // an empty user is stored.
                    PortalCredentialVault.Enable(
                        account.Id,
                        account.Name.Contains('@') ? account.Name.Trim() : "");
                    note.Text = "Auto login is on. Sign in manually once using your email, password and OTP. OMS will remember the steps next time; you will only need to enter the OTP.";
                }
                else
                {
                    PortalCredentialVault.Disable(account.Id);
                    note.Text = "Auto login is off. The saved password for this marketplace was removed. Enter your email and password manually.";
                }
                autoLoginEnabled = enable;
                setNavigationState(autoLogin, autoLoginEnabled);
                // Tries to fill the sign-in form at once if the current page is already a login
                // host.
                if (enable) RequestLoginFill();
            }
            catch (Exception error) when (error is System.ComponentModel.Win32Exception or InvalidOperationException)
            {
                note.Text = $"Could not update Windows Credential Manager: {error.Message}";
            }
        };

        // Builds a stroked, round-capped arrow icon; isBack chooses between the two path
        // geometries below.
        System.Windows.Shapes.Path navigationIcon(bool isBack)
        {
            var geometry = isBack
                ? "M 12,5 L 6,11 L 12,17 M 6,11 L 14,11"
                : "M 8,5 L 14,11 L 8,17 M 14,11 L 6,11";
            return new System.Windows.Shapes.Path
            {
                Data = Geometry.Parse(geometry),
                Stroke = normalForeground,
                StrokeThickness = 2.3,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                StrokeLineJoin = PenLineJoin.Round,
                Width = 17,
                Height = 18.7,
                Stretch = Stretch.Uniform,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
        }

        var back = navigationButton(navigationIcon(true), "Back to previous seller page", null);
        var forward = navigationButton(navigationIcon(false), "Forward to next seller page", null);

        System.Windows.Shapes.Path refreshIcon = new()
        {
            Data = Geometry.Parse("M 16.5,8 A 6.5,6.5 0 1 0 17,13 M 16.5,3.5 L 16.5,8 L 12,8"),
            Stroke = normalForeground,
            StrokeThickness = 2.3,
            StrokeStartLineCap = PenLineCap.Round,
            StrokeEndLineCap = PenLineCap.Round,
            StrokeLineJoin = PenLineJoin.Round,
            Width = 17,
            Height = 18.7,
            Stretch = Stretch.Uniform,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        var reload = navigationButton(refreshIcon, "Refresh page", null);
        // Overrides the factory's text padding so the three icon buttons stay compact and
        // centered.
        foreach (var navigationButtonElement in new[] { back, forward, reload })
        {
            navigationButtonElement.Height = 34;
            navigationButtonElement.MinWidth = 42;
            navigationButtonElement.Padding = new Thickness(8, 0, 8, 0);
            navigationButtonElement.HorizontalContentAlignment = HorizontalAlignment.Center;
            navigationButtonElement.VerticalContentAlignment = VerticalAlignment.Center;
            navigationButtonElement.VerticalAlignment = VerticalAlignment.Center;
        }
        // Both stay disabled until refreshNavigationState finds history to move through.
        back.IsEnabled = false;
        forward.IsEnabled = false;
        toolbar.Children.Add(back);
        toolbar.Children.Add(forward);
        toolbar.Children.Add(reload);
        back.Click += (_, _) =>
        {
            if (browser.CoreWebView2?.CanGoBack == true) browser.CoreWebView2.GoBack();
        };
        forward.Click += (_, _) =>
        {
            if (browser.CoreWebView2?.CanGoForward == true) browser.CoreWebView2.GoForward();
        };

        // Runs on history changes, on navigation start and completion, and once after Init, so the
        // back and forward buttons track the browser's history.
        Action refreshNavigationState = () =>
        {
            var core = browser.CoreWebView2;
            back.IsEnabled = core?.CanGoBack == true;
            forward.IsEnabled = core?.CanGoForward == true;
        };
        reload.Click += (_, _) =>
        {
            // Refuses to reload while any workflow is busy, so the page a workflow is driving is
            // not reloaded under it.
            if (workflowCancellation is not null || onlineWorkflowBusy)
            {
                note.Text = "Wait for the current order/download operation to finish before refreshing.";
                return;
            }
            browser.CoreWebView2?.Reload();
        };
        // The Meesho automation buttons exist only when a workspace is available to store the
        // results.
        if (account.Marketplace == Marketplace.Meesho && workspace is not null)
        {
            var run = navigationButton("Auto Process Order", "Wait for the seller portal to load, sign in, then open Pending orders.", new Thickness(4, 0, 8, 0));
            // The navigation-completed handler enables this button; before that the portal page is
            // not ready to drive.
            run.IsEnabled = false;
            meeshoWorkflowButton = run;
            note.Text = "Sign in yourself and open Meesho Pending. Then choose orders to accept and download labels. The action reads the loaded order table; it does not accept orders until you confirm the selection.";
            var stop = navigationButton("Stop next steps", "", null);
            stop.IsEnabled = false;
            toolbar.Children.Add(run);
            toolbar.Children.Add(stop);
            // Stop only cancels the token; the workflow itself decides how far it gets before
            // stopping.
            stop.Click += (_, _) => workflowCancellation?.Cancel();
            run.Click += async (_, _) =>
            {
                // Rejects a second start while either kind of workflow is running, and also while
                // the browser has not started.
                if (workflowCancellation is not null || onlineWorkflowBusy)
                {
                    note.Text = "An order workflow is already running. Wait for it to finish.";
                    return;
                }
                if (browser.CoreWebView2 is null)
                {
                    note.Text = "The Meesho page is still loading. Wait until it finishes, then try again.";
                    return;
                }
                // The token source is set before the first await, so reload, status sync and the
                // other buttons see the window as busy at once.
                workflowCancellation = new CancellationTokenSource();
                run.IsEnabled = false;
                stop.IsEnabled = true;
                setNavigationState(run, true);
                try
                {
                    // The callbacks wire the workflow to this window: status text goes to the
                    // note, one callback installs a fresh labelDownload for the download handler
                    // to complete, another clears it, and refresh, import and auto-print are
                    // forwarded to the host.
                    var automation = new MeeshoWorkflow(
                        browser,
                        this,
                        account,
                        workspace,
                        message => note.Text = message,
                        () => labelDownload = new(TaskCreationOptions.RunContinuationsAsynchronously),
                        () => refreshed?.Invoke(),
                        documentImported,
                        () => labelDownload = null,
                        autoPrintLabels);
                    await automation.Run(workflowCancellation.Token);
                }
                catch (OperationCanceledException)
                {
                    note.Text = "Stopped further automation. Any acceptance already submitted remains on Meesho. Check the portal before trying again.";
                }
                catch (MeeshoPortalException error) when (error.Code == "TemporaryLabelDelay")
                {
                    note.Text = error.Message;
                }
                catch (Exception error)
                {
                    note.Text = $"{error.Message} Check the portal before retrying. No automatic acceptance retry was made.";
                }
                finally
                {
                    // Clearing labelDownload keeps a late PDF from being treated as an awaited
                    // label; disposing and nulling the token source is what marks the window idle
                    // again.
                    labelDownload = null;
                    workflowCancellation.Dispose();
                    workflowCancellation = null;
                    run.IsEnabled = true;
                    stop.IsEnabled = false;
                    setNavigationState(run, false);
                }
            };
            // Called from outside through DownloadReadyToShipLabelsAsync. Errors are thrown to the
            // caller rather than shown in the note, and because the Stop button is never enabled,
            // only the caller's token can cancel this run.
            readyLabelsWorkflow = async token =>
            {
                if (browser.CoreWebView2 is null)
                    throw new InvalidOperationException("Wait for the Meesho portal to load first.");
                if (workflowCancellation is not null || onlineWorkflowBusy)
                    throw new InvalidOperationException("An order workflow is already running. Wait for it to finish.");
                // Uses onlineWorkflowBusy rather than a token source, since the caller supplies
                // the token.
                onlineWorkflowBusy = true;
                run.IsEnabled = false;
                setNavigationState(run, true);
                var automation = new MeeshoWorkflow(
                    browser,
                    this,
                    account,
                    workspace,
                    message => note.Text = message,
                    () => labelDownload = new(TaskCreationOptions.RunContinuationsAsynchronously),
                    () => refreshed?.Invoke(),
                    documentImported,
                    () => labelDownload = null,
                    autoPrintLabels);
                // The finally block releases the busy flag and the button even when the download
                // throws.
                try { return await automation.DownloadReadyToShipLabels(token); }
                finally
                {
                    labelDownload = null;
                    onlineWorkflowBusy = false;
                    run.IsEnabled = true;
                    setNavigationState(run, false);
                }
            };
        }

        if (account.Marketplace == Marketplace.Flipkart && workspace is not null)
        {
            // Unlike the Meesho button, this one is never disabled by navigation events, because
            // the navigation handlers manage only meeshoWorkflowButton.
            var auto = navigationButton("Auto Process Order", "", new Thickness(4, 0, 8, 0));
            note.Text = "Select orders in Flipkart Forward Orders → To Accept, then click Auto process order. OMS will handle acceptance, labels and RTD.";
            var stopFlipkart = navigationButton("Stop next steps", "", null);
            stopFlipkart.IsEnabled = false;
            toolbar.Children.Add(auto);
            toolbar.Children.Add(stopFlipkart);
            stopFlipkart.Click += (_, _) => workflowCancellation?.Cancel();
            auto.Click += async (_, _) =>
            {
                if (workflowCancellation is not null || onlineWorkflowBusy)
                { note.Text = "An order workflow is already running. Wait for it to finish."; return; }
                if (browser.CoreWebView2 is null)
                { note.Text = "The Flipkart page is still loading. Please try again shortly."; return; }
                workflowCancellation = new CancellationTokenSource();
                auto.IsEnabled = false;
                stopFlipkart.IsEnabled = true;
                setNavigationState(auto, true);
                try
                {
                    // The label callback also sets pdfImportByApp, so the finished file reaches
                    // `downloaded` with a false flag; the clear callback resets both fields
                    // together.
                    var automation = new FlipkartWorkflow(
                        browser, this, account, workspace, message => note.Text = message,
                        () => { pdfImportByApp = true; return labelDownload = new(TaskCreationOptions.RunContinuationsAsynchronously); },
                        () => { labelDownload = null; pdfImportByApp = false; },
                        () => refreshed?.Invoke(),
                        autoPrintLabels);
                    // Run returns a summary that replaces the note when the workflow finishes
                    // normally.
                    note.Text = await automation.Run(workflowCancellation.Token);
                }
                catch (OperationCanceledException)
                {
                    note.Text = "Flipkart automation stopped. Already accepted orders remain accepted. Check the portal.";
                }
                catch (Exception error)
                {
                    note.Text = $"{error.Message} Check the portal. OMS did not try to accept the orders again.";
                }
                finally
                {
                    labelDownload = null; pdfImportByApp = false; workflowCancellation.Dispose();
                    workflowCancellation = null; auto.IsEnabled = true; stopFlipkart.IsEnabled = false;
                    setNavigationState(auto, false);
                }
            };
        }
        // While the main window is loaded, closing a visible portal window only hides it, so the
        // browser session survives and the window can be shown again. Background windows,
        // permanent closes and windows with no loaded main window close for real.
        Closing += (_, e) =>
        {
            if (!closePermanently && !startHidden && System.Windows.Application.Current?.MainWindow?.IsLoaded == true)
            {
                e.Cancel = true;
                Hide();
            }
        };
        // A real close cancels any running workflow and releases the browser.
        Closed += (_, _) =>
        {
            workflowCancellation?.Cancel();
            browser.Dispose();
        };

        // Every popup request is marked handled, so no new window opens. An https or blob target
        // opens in this same view, and any other target is dropped.
        EventHandler<CoreWebView2NewWindowRequestedEventArgs> openExternalRestricted = (_, e) =>
        {
            e.Handled = true;
            if (Uri.TryCreate(e.Uri, UriKind.Absolute, out var uri) &&
                (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == "blob"))
                browser.CoreWebView2.Navigate(e.Uri);
        };

        EventHandler<object> historyChanged = (_, _) =>
            Dispatcher.Invoke(refreshNavigationState);
        // A completed task is swapped for a fresh one so anyone who waits from now on gets this
        // navigation's result. A still-pending task is kept, so earlier waiters also get this
        // navigation's result.
        EventHandler<CoreWebView2NavigationStartingEventArgs> navigationStarting = (_, _) =>
        {
            Dispatcher.Invoke(() =>
            {
                if (pageReady.Task.IsCompleted)
                    pageReady = new(TaskCreationOptions.RunContinuationsAsynchronously);
                if (navigationStarted.Task.IsCompleted)
                    navigationStarted = new(TaskCreationOptions.RunContinuationsAsynchronously);
                navigationStarted.TrySetResult(true);
                refreshNavigationState();
                // The Meesho button shows a loading label and stays disabled until this navigation
                // completes.
                if (meeshoWorkflowButton is not null)
                {
                    meeshoWorkflowButton.IsEnabled = false;
                    meeshoWorkflowButton.Content = "Loading seller page…";
                }
            });
        };
        EventHandler<CoreWebView2NavigationCompletedEventArgs> navigationCompleted = (_, e) =>
        {
            Dispatcher.Invoke(() =>
            {
                // Completes with false on a failed load, so callers of WaitAsync see false instead
                // of an exception.
                pageReady.TrySetResult(e.IsSuccess);
                refreshNavigationState();
                // Three scripts run only after successful loads. The third adds a style element,
                // found again by its id on later loads so it is not duplicated, that lifts dialogs
                // and popovers above other layers on the Meesho supplier host.
                if (e.IsSuccess) _ = browser.CoreWebView2.ExecuteScriptAsync(PortalScripts.Overlay);
                if (e.IsSuccess) _ = browser.CoreWebView2.ExecuteScriptAsync(PortalScripts.Login);
                if (e.IsSuccess) _ = browser.CoreWebView2.ExecuteScriptAsync("(()=>{if(location.hostname!=='supplier.meesho.com')return;let s=document.getElementById('oms-popup-layer');if(!s){s=document.createElement('style');s.id='oms-popup-layer';document.head.appendChild(s);}s.textContent='[role=dialog],[role=menu],.MuiPopover-root,.MuiModal-root,.MuiPopper-root{z-index:2147483646!important}';})()");
                // Windows without the Meesho button stop here.
                if (meeshoWorkflowButton is null) return;
                meeshoWorkflowButton.IsEnabled = workflowCancellation is null && !onlineWorkflowBusy;
                meeshoWorkflowButton.Content = "Auto Process Order";
                // While a workflow runs, its own status messages are left in the note.
                if (workflowCancellation is not null || onlineWorkflowBusy) return;
                if (!e.IsSuccess)
                    note.Text = $"Seller page did not finish loading ({e.WebErrorStatus}). Check your internet connection and reload.";
                else if (account.Marketplace == Marketplace.Meesho)
                    note.Text = "Meesho is ready. Sign in, open Orders → Pending, then click ‘Auto Process Order’.";
            });
        };

        // Every download is redirected to a reserved file in the Downloads folder. A download
        // counts as PDF by MIME type or extension; for example, a file named "label" with a PDF
        // MIME type is saved as "label.pdf" at the path ReserveFile returns.
        EventHandler<CoreWebView2DownloadStartingEventArgs> downloadStarting = (_, e) =>
        {
            var operation = e.DownloadOperation;
            var isPdf = operation.MimeType.Contains("pdf", StringComparison.OrdinalIgnoreCase)
                || e.ResultFilePath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase);
            // The waiter and the import flag are captured when the download starts, so a workflow
            // clearing its fields later does not change how this download is reported.
            var waiter = isPdf ? labelDownload : null;
            var appImport = pdfImportByApp;
            var fileName = Path.GetFileName(e.ResultFilePath);
            if (string.IsNullOrWhiteSpace(fileName)) fileName = "download";
            if (isPdf && !fileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                fileName += ".pdf";
            var path = DownloadsFolder.ReserveFile(fileName);
            e.ResultFilePath = path;
            // Marking the event handled suppresses WebView2's own download UI for awaited labels.
            if (waiter is not null) e.Handled = true;
            // StateChanged may fire several times and report is also called right away, so this
            // flag limits the report to one.
            var reported = false;
            Action report = () =>
            {
                if (reported) return;
                // An interruption faults the waiter and updates the note, but the partial file is
                // never passed to `downloaded`.
                if (operation.State == CoreWebView2DownloadState.Interrupted)
                {
                    reported = true;
                    waiter?.TrySetException(new LabelDownloadException(
                        $"Label download was interrupted: {operation.InterruptReason}. The order does not need to be accepted again.", false));
                    note.Text = $"Label download interrupted: {operation.InterruptReason}";
                    return;
                }
                // Still in progress: a later StateChanged event will call report again.
                if (operation.State != CoreWebView2DownloadState.Completed)
                {
                    return;
                }
                reported = true;
                // An awaited file that fails the PDF check faults the waiter, but it still stays
                // in Downloads and is still passed to `downloaded`.
                if (waiter is not null && !PdfDownloadFile.IsPdf(path))
                {
                    waiter.TrySetException(new LabelDownloadException(
                        "The file received from Meesho is not a valid PDF. It was kept in Downloads. The order is already accepted.", false));
                }
                else
                {
                    waiter?.TrySetResult(path);
                }
                downloaded(path, waiter is not null && !appImport);
            };
            // Checks once right away in case the download is already in a final state.
            operation.StateChanged += (_, _) => Dispatcher.Invoke(report);
            report();
        };

        // Stored as a delegate so Init can subscribe it once the core exists.
        EventHandler<CoreWebView2WebMessageReceivedEventArgs> loginMessage = OnLoginMessage;

        // Init catches its own errors, because this async lambda is an event handler that no
        // caller awaits.
        Loaded += async (_, _) => await Init();
        async Task Init()
        {
            try
            {
                // A separate user-data folder for each account keeps each account's cookies and
                // sign-in session apart.
                var environment = await CoreWebView2Environment.CreateAsync(
                    userDataFolder: Path.Combine(dataRoot, "BrowserProfiles", account.Id));
                await browser.EnsureCoreWebView2Async(environment);
                // This must run after EnsureCoreWebView2Async, because StartStatusSync subscribes
                // to CoreWebView2 events, which do not exist before.
                StartStatusSync(workspace, refreshed, note);
                // The browser's own password saving and autofill are turned off; credentials go
                // through the vault and the login scripts instead.
                browser.CoreWebView2.Settings.IsPasswordAutosaveEnabled = false;
                browser.CoreWebView2.Settings.IsGeneralAutofillEnabled = false;
                browser.CoreWebView2.WebMessageReceived += loginMessage;
                browser.CoreWebView2.HistoryChanged += historyChanged;
                refreshNavigationState();
                browser.CoreWebView2.NavigationStarting += navigationStarting;
                browser.CoreWebView2.NavigationCompleted += navigationCompleted;
                browser.CoreWebView2.NewWindowRequested += openExternalRestricted;
                browser.CoreWebView2.DownloadStarting += downloadStarting;
                // Set before navigating; readers that need the page loaded wait on pageReady
                // instead.
                browserReady.TrySetResult(true);
                browser.CoreWebView2.Navigate(PortalUrl(account.Marketplace));
            }
            catch (Exception error)
            {
                // A failed start completes browserReady with false, so the image fetchers stop at
                // once instead of waiting out their timeout. A background window shows only a
                // short note instead of a modal dialog, and the Close call then goes through the
                // Closing handler above.
                browserReady.TrySetResult(false);
                var text = $"Seller portal could not open: {error.Message}\n\nUse your usual browser and import downloaded files. WebView2 Runtime is required for the in-app portal.";
                if (startHidden)
                    note.Text = "Could not open the Meesho background session.";
                else
                    MessageBox.Show(this, text, "Seller portal");
                Close();
            }
        }
    }

    /// <summary>
    /// Delegates to the Meesho label run; it throws when the account is not Meesho or no workspace
    /// was supplied.
    /// </summary>
    internal Task<MeeshoDownloadResult> DownloadReadyToShipLabelsAsync(CancellationToken token)
    {
        var source = readyLabelsWorkflow
            ?? throw new InvalidOperationException("Online Meesho label source is not available for this account.");
        return source(token);
    }

    /// <summary>
    /// Opens the Meesho Inventory tab, searches by Style ID/SKU ID and reads the image
    /// of the matching row as PNG. Returns null when the received image data is unusable.
    /// </summary>
    internal async Task<(byte[] Bytes, string Extension)?> FetchMeeshoInventoryImageAsync(
        string sku)
    {
        // Returns null for other marketplaces or a blank SKU, before waiting on the browser.
        if (account.Marketplace != Marketplace.Meesho || string.IsNullOrWhiteSpace(sku)) return null;
        // WaitAsync throws TimeoutException when 45 or 60 seconds pass, and a false result means
        // start or load failed. Both cases stop the method.
        if (!await browserReady.Task.WaitAsync(TimeSpan.FromSeconds(45)) ||
            browser.CoreWebView2 is not { } core)
            throw new InvalidOperationException("Could not start the Meesho background browser.");
        if (!await pageReady.Task.WaitAsync(TimeSpan.FromSeconds(60)))
            throw new InvalidOperationException("The Meesho seller portal home page did not load.");

        // Script that is true when a visible input's placeholder or aria-label matches the
        // catalog/style/SKU search label. ExecuteScriptAsync returns JSON text, so results are
        // compared with "true".
        const string styleIdInputCheck = """
[...document.querySelectorAll('input')].some(e => e.getClientRects().length &&
    /search by catalog id\s*\/\s*style id\s*\/\s*sku id/i.test(
        (e.placeholder || '') + ' ' + (e.getAttribute('aria-label') || '')))
""";
        if (await core.ExecuteScriptAsync(styleIdInputCheck) != "true")
        {
            var inventoryOpened = false;
            // Up to 20 tries with 250 ms pauses, about 5 seconds in all, while no Inventory entry
            // is found. The loop ends early once the search input appears or a click lands.
            for (var attempt = 0; attempt < 20 && !inventoryOpened; attempt++)
            {
                if (await core.ExecuteScriptAsync(styleIdInputCheck) == "true") break;
                // Click Inventory in the sidebar menu, then wait for the SKU search input to mount.
                const string inventoryClick = """
(() => {
    if (location.hostname !== 'supplier.meesho.com') return false;
    const candidates = [...document.querySelectorAll('a,button,[role=menuitem],span,div')];
    const target = candidates.find(e => e.getClientRects().length &&
        (e.innerText || '').trim().toLowerCase() === 'inventory');
    if (!target) return false;
    (target.closest('a,button,[role=menuitem],[role=button]') || target).click();
    return true;
})()
""";
                inventoryOpened = await core.ExecuteScriptAsync(inventoryClick) == "true";
                if (!inventoryOpened) await Task.Delay(250);
            }
            // After a click the input gets 25 seconds to mount, otherwise only 2; for example, if
            // no entry was ever clicked, the loop gives up about 2 seconds later with the sign-in
            // hint.
            var deadline = DateTime.UtcNow.AddSeconds(inventoryOpened ? 25 : 2);
            while (await core.ExecuteScriptAsync(styleIdInputCheck) != "true")
            {
                if (DateTime.UtcNow >= deadline)
                    throw new InvalidOperationException(inventoryOpened
                        ? "Meesho inventory opened, but the SKU search field was not found."
                        : "The Inventory menu was not found in the Meesho seller portal. Check the account sign-in.");
                await Task.Delay(300);
            }
        }

        // A fresh id per call lets the listener ignore messages posted by the login helper or by
        // other fetches.
        var messageId = Guid.NewGuid().ToString("N");
        var completion = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Non-JSON or non-matching messages are ignored. The matched root is cloned because the
        // JsonDocument is disposed when the handler returns.
        EventHandler<CoreWebView2WebMessageReceivedEventArgs> received = (_, e) =>
        {
            try
            {
                using var doc = JsonDocument.Parse(e.WebMessageAsJson);
                if (doc.RootElement.TryGetProperty("id", out var id) && id.GetString() == messageId)
                    completion.TrySetResult(doc.RootElement.Clone());
            }
            catch (JsonException) { }
        };
        // Subscribed before the script runs, so a fast reply cannot be missed.
        core.WebMessageReceived += received;

        // Serialized as a JSON string literal, so quotes or backslashes in the SKU cannot break
        // the embedded script.
        var skuLiteral = JsonSerializer.Serialize(sku.Trim());
        var messageLiteral = JsonSerializer.Serialize(messageId);
        // The $$$ raw string keeps JavaScript braces literal and fills in only the triple-braced
        // values. The outer function returns at once and the inner async part replies through
        // postMessage. It checks the host, waits up to 20 seconds for the search input, types the
        // SKU through the native setter and clicks the smallest suggestion that exactly matches,
        // then searches up to 15 ancestors (stopping past 500 characters) for the smallest image
        // of at least 40×40 pixels.
        var script = $$$"""
(()=>{
  const id={{{messageLiteral}}}, wanted={{{skuLiteral}}};
  const send=value=>window.chrome?.webview?.postMessage({id,...value});
  const pause=ms=>new Promise(resolve=>setTimeout(resolve,ms));
  const norm=s=>(s||'').replace(/\s+/g,' ').trim().toLowerCase();
  const visible=e=>!!e&&e.getClientRects().length>0;
  const hasStyleId=e=>norm(e?.innerText||e?.textContent).includes('style id: '+norm(wanted));
  (async()=>{
    try{
      if(location.protocol!=='https:'||location.hostname!=='supplier.meesho.com'){send({ok:false,reason:'portal'});return;}
      const exactStyleVisible=()=>[...document.querySelectorAll('body *')].some(e=>visible(e)&&hasStyleId(e));
      let input=[...document.querySelectorAll('input:not([type=hidden])')].find(e=>visible(e)&&/search by catalog id\s*\/\s*style id\s*\/\s*sku id/i.test((e.placeholder||'')+' '+(e.getAttribute('aria-label')||'')));
      for(let n=0;n<80;n++){input=[...document.querySelectorAll('input:not([type=hidden])')].find(e=>visible(e)&&/search by catalog id\s*\/\s*style id\s*\/\s*sku id/i.test((e.placeholder||'')+' '+(e.getAttribute('aria-label')||'')));if(input)break;await pause(250);}
      if(!input){send({ok:false,reason:'search'});return;}
      if(!exactStyleVisible()){
        input.focus();const setter=Object.getOwnPropertyDescriptor(HTMLInputElement.prototype,'value')?.set;if(setter)setter.call(input,wanted);else input.value=wanted;
        input.dispatchEvent(new Event('input',{bubbles:true}));input.dispatchEvent(new Event('change',{bubbles:true}));
        let option=null;
        for(let n=0;n<80;n++){option=[...document.querySelectorAll('body *')].filter(e=>visible(e)&&norm(e.innerText||e.textContent)==='style id/sku: '+norm(wanted));if(option.length)break;option=null;await pause(250);}
        if(!option){send({ok:false,reason:'suggestion'});return;} option.sort((a,b)=>a.getBoundingClientRect().width*a.getBoundingClientRect().height-b.getBoundingClientRect().width*b.getBoundingClientRect().height)[0].click();
      }
      const findStyleImage=()=>{
        const nodes=[...document.querySelectorAll('body *')].filter(e=>visible(e)&&hasStyleId(e)).sort((a,b)=>a.children.length-b.children.length);
        for(const node of nodes){let parent=node;for(let depth=0;depth<15&&parent;depth++,parent=parent.parentElement){if(!hasStyleId(parent))break;const imgs=[...parent.querySelectorAll('img')].filter(img=>visible(img)&&img.complete&&img.naturalWidth>=40&&img.naturalHeight>=40);if(imgs.length)return imgs.sort((a,b)=>a.naturalWidth*a.naturalHeight-b.naturalWidth*b.naturalHeight)[0];if((parent.innerText||'').length>500)break;}}
        return null;
      };
      let image=null;for(let n=0;n<100;n++){image=findStyleImage();if(image)break;await pause(300);}
      if(!image){send({ok:false,reason:'product'});return;}
      const response=await fetch(image.currentSrc||image.src,{mode:'cors',credentials:'omit'});if(!response.ok){send({ok:false,reason:'download'});return;}
      const blob=await response.blob();if(!blob.type.startsWith('image/')||blob.size>8388608){send({ok:false,reason:'format'});return;}
      const source=await createImageBitmap(blob),scale=Math.min(1,1024/Math.max(source.width,source.height));
      const canvas=document.createElement('canvas');canvas.width=Math.max(1,Math.round(source.width*scale));canvas.height=Math.max(1,Math.round(source.height*scale));canvas.getContext('2d').drawImage(source,0,0,canvas.width,canvas.height);source.close();
      send({ok:true,type:'image/png',base64:canvas.toDataURL('image/png').split(',')[1]});
    }catch(_){send({ok:false,reason:'exception'});}
  })();
})()
""";
        JsonElement response;
        try
        {
            await core.ExecuteScriptAsync(script);
            // ExecuteScriptAsync returns once the outer function returns, so the real wait is
            // here. Up to 120 seconds covers the script's own polling of 20, 20 and 30 seconds
            // plus the fetch; the script rejects non-image or oversized blobs and redraws the
            // image so its longer side is at most 1024, e.g. 3000×2000 becomes 1024×683 PNG.
            response = await completion.Task.WaitAsync(TimeSpan.FromSeconds(120));
        }
        catch (TimeoutException) { throw new TimeoutException("Timed out while searching Meesho inventory for the Style ID/SKU image."); }
        catch (Exception error) { throw new InvalidOperationException("A WebView error occurred while retrieving the image from Meesho inventory.", error); }
        finally { core.WebMessageReceived -= received; }

        // A missing ok flag or ok false becomes an exception whose message follows the script's
        // reason code.
        if (!response.TryGetProperty("ok", out var ok) || !ok.GetBoolean())
        {
            var reason = response.TryGetProperty("reason", out var code) ? code.GetString() ?? "unknown" : "unknown";
            var message = reason switch
            {
                "portal" => "No signed-in page was found in the Meesho seller portal.",
                "inventory" => "Could not find the Inventory menu in the Meesho seller portal.",
                "search" => "The SKU search field was not found in inventory.",
                "suggestion" => $"No Style ID/SKU search result was found for SKU {sku}.",
                "product" => $"A Style ID result was found for SKU {sku}, but the product row has no image.",
                "download" => $"Could not read the image for SKU {sku} from the Meesho page.",
                "format" => "The image received from Meesho has an invalid format or size.",
                _ => "The page operation failed while searching Meesho inventory for an SKU image."
            };
            throw new InvalidOperationException(message);
        }
        if (!response.TryGetProperty("base64", out var payload))
            throw new InvalidOperationException("Meesho did not return an image payload.");
        string? encoded = payload.GetString();
        byte[] bytes;
        // Bad base64 yields null rather than an exception, as does an empty result or one over 8
        // MiB.
        try { bytes = Convert.FromBase64String(encoded ?? ""); }
        catch (FormatException) { return null; }
        return bytes.Length is <= 0 or > 8 * 1024 * 1024 ? null : (bytes, ".png");
    }

    /// <summary>Searches the order tables of the account's seller portal for the SKU and reads its product image.</summary>
    internal async Task<(byte[] Bytes, string Extension)?> FetchVisibleProductImageAsync(string sku)
    {
        // Unlike the inventory fetch, every wait failure here, including timeouts, yields null
        // instead of an exception.
        try
        {
            if (!await browserReady.Task.WaitAsync(TimeSpan.FromSeconds(45))) return null;
            if (!await pageReady.Task.WaitAsync(TimeSpan.FromSeconds(60))) return null;
        }
        catch { return null; }
        if (browser.CoreWebView2 is null) return null;
        var core = browser.CoreWebView2;
        var messageId = Guid.NewGuid().ToString("N");
        var completion = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
        // On a Meesho supplier page that is not an orders page, this first navigates to
        // ready-to-ship, keeping segment 4 of the current path; for example
        // "/panel/v3/new/x/ID/home" splits into six parts and keeps "ID".
        if (account.Marketplace == Marketplace.Meesho && Uri.TryCreate(browser.Source?.ToString(), UriKind.Absolute, out var source)
            && source.Host.Equals("supplier.meesho.com", StringComparison.OrdinalIgnoreCase)
            && !source.AbsolutePath.Contains("/orders/", StringComparison.OrdinalIgnoreCase))
        {
            var parts = source.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 6 && parts[0] == "panel" && parts[1] == "v3" && parts[2] == "new")
            {
                var loaded = navigationStarted;
                core.Navigate($"https://supplier.meesho.com/panel/v3/new/fulfillment/{Uri.EscapeDataString(parts[4])}/orders/ready-to-ship");
                // Wait for this new navigation to start and complete; otherwise the
                // already-completed dashboard page could be matched again.
                try { await loaded.Task.WaitAsync(TimeSpan.FromSeconds(10)); if (!await pageReady.Task.WaitAsync(TimeSpan.FromSeconds(60))) return null; }
                catch { return null; }
            }
        }
        // The local OnMessage handler is attached before the script runs and removed in the
        // finally block below.
        core.WebMessageReceived += OnMessage;
        var skuLiteral = JsonSerializer.Serialize(sku.Trim());
        var messageLiteral = JsonSerializer.Serialize(messageId);
        // Any marketplace other than Meesho or Flipkart maps to the Amazon host, matching
        // PortalUrl's fallback.
        var sellerPortalHost = account.Marketplace switch
        {
            Marketplace.Meesho => "supplier.meesho.com",
            Marketplace.Flipkart => "seller.flipkart.com",
            _ => "sellercentral.amazon.in"
        };
        var sellerPortalHostLiteral = JsonSerializer.Serialize(sellerPortalHost);
        // A row matches only when one of its direct cells holds the SKU's tokens as a whole run
        // after splitting on non-alphanumerics, e.g. "ab12" matches "SKU: AB12" but not "AB123". Each
        // search polls 24×500 ms = 12 s. Up to three searches (current tab, Pending, Ready to
        // Ship) take 36 s, inside the 50 s limit below.
        var script = $$$"""
(()=>{
  const id={{{messageLiteral}}};
  const send=value=>window.chrome?.webview?.postMessage({id,...value});
  (async()=>{
    try {
      if(location.protocol!=='https:'||location.hostname!=={{{sellerPortalHostLiteral}}}){send({ok:false});return;}
      {{{PortalScripts.ProductPhotos}}}
      const wanted={{{skuLiteral}}};
      const norm=s=>(s||'').replace(/\s+/g,' ').trim().toLowerCase();
      const findPhoto=()=>{for(const row of document.querySelectorAll('tr,[role=row]')) {
        const cells=[...row.querySelectorAll(':scope > td,:scope > [role=cell],:scope > [role=gridcell]')];
        if(!cells.some(c=>(' '+norm(c.innerText||c.textContent).split(/[^a-z0-9]+/).filter(Boolean).join(' ')+' ').includes(' '+norm(wanted).split(/[^a-z0-9]+/).filter(Boolean).join(' ')+' ')))continue;
        const candidate=omsProductPhoto.fromRow(row);
        if(candidate.imageUrl)return candidate;
      }return null;};
      const search=async()=>{
        const inputs=[...document.querySelectorAll('input:not([type=hidden])')].filter(x=>x.getClientRects().length);
        const input=inputs.find(x=>/sku|search|order/i.test((x.placeholder||'')+' '+(x.getAttribute('aria-label')||'')+' '+(x.name||'')))||inputs.find(x=>/^(text|search)?$/i.test(x.type||''));
        if(input){input.focus();const setter=Object.getOwnPropertyDescriptor(HTMLInputElement.prototype,'value')?.set;if(setter)setter.call(input,wanted);else input.value=wanted;input.dispatchEvent(new Event('input',{bubbles:true}));input.dispatchEvent(new Event('change',{bubbles:true}));input.dispatchEvent(new KeyboardEvent('keydown',{key:'Enter',code:'Enter',bubbles:true}));input.dispatchEvent(new KeyboardEvent('keyup',{key:'Enter',code:'Enter',bubbles:true}));}
        for(let n=0;n<24;n++){const found=findPhoto();if(found)return found;await new Promise(r=>setTimeout(r,500));}
        return null;
      };
      let photo=findPhoto()||await search();
      if(!photo){const pendingTab=[...document.querySelectorAll('[role=tab]')].find(x=>x.getClientRects().length&&/pending/i.test(x.innerText||x.textContent||''));if(pendingTab){pendingTab.click();photo=await search();}}
      if(!photo){const readyTab=[...document.querySelectorAll('[role=tab]')].find(x=>x.getClientRects().length&&/ready\s+to\s+ship/i.test(x.innerText||x.textContent||''));if(readyTab){readyTab.click();photo=await search();}}
      if(!photo){send({ok:false});return;}
      const response=await fetch(photo.imageUrl,{mode:'cors',credentials:'omit'});
      if(!response.ok){send({ok:false});return;}
      const blob=await response.blob();
      if(!blob.type.startsWith('image/')||blob.size>8388608){send({ok:false});return;}
      const source=await createImageBitmap(blob);
      const scale=Math.min(1,1024/Math.max(source.width,source.height));
      const canvas=document.createElement('canvas');canvas.width=Math.max(1,Math.round(source.width*scale));canvas.height=Math.max(1,Math.round(source.height*scale));
      canvas.getContext('2d').drawImage(source,0,0,canvas.width,canvas.height);source.close();
      send({ok:true,type:'image/png',base64:canvas.toDataURL('image/png').split(',')[1]});
    } catch(_){send({ok:false});}
  })();
})()
""";
        JsonElement response;
        try
        {
            await core.ExecuteScriptAsync(script);
            // The 50-second limit sits above the script's 36 seconds of polling, leaving time for
            // the fetch and encoding.
            response = await completion.Task.WaitAsync(TimeSpan.FromSeconds(50));
        }
        catch (TimeoutException) { return null; }
        catch { return null; }
        finally { core.WebMessageReceived -= OnMessage; }

        // Any failed or incomplete reply yields null.
        if (!response.TryGetProperty("ok", out var ok) || !ok.GetBoolean() ||
            !response.TryGetProperty("base64", out var payload)) return null;
        string? type = response.TryGetProperty("type", out var t) ? t.GetString() ?? "" : "";
        // The MIME type chooses the file extension; an unknown type yields null.
        var extension = type.ToLowerInvariant() switch
        {
            "image/jpeg" or "image/jpg" => ".jpg", "image/png" => ".png",
            "image/webp" => ".webp", "image/gif" => ".gif", "image/bmp" => ".bmp",
            _ => ""
        };
        if (extension.Length == 0) return null;
        // Rejects an empty image or one over 20 MiB.
        var bytes = Convert.FromBase64String(payload.GetString() ?? "");
        return bytes.Length is <= 0 or > 20 * 1024 * 1024 ? null : (bytes, extension);

        // Same id filter as the inventory fetch: other messages and invalid JSON are ignored, and
        // the root is cloned before the document is disposed.
        void OnMessage(object? _, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                using var doc = JsonDocument.Parse(e.WebMessageAsJson);
                if (doc.RootElement.TryGetProperty("id", out var id) && id.GetString() == messageId)
                    completion.TrySetResult(doc.RootElement.Clone());
            }
            catch (JsonException) { }
        }
    }

    /// <summary>
    /// Treats vault errors as auto login being off.
    /// </summary>
    private bool SafeAutoLoginState()
    {
        try { return PortalCredentialVault.IsEnabled(account.Id); }
        catch (Exception error) when (error is System.ComponentModel.Win32Exception or InvalidOperationException)
        { return false; }
    }

    /// <summary>
    /// Accepts only https URLs whose host equals, or is a subdomain of, the last two labels of the
    /// portal's host. For example, a portal host "a.b.c" allows "b.c" and "x.b.c" but not "xb.c",
    /// because the leading dot is required.
    /// </summary>
    private bool IsLoginHost(string? source)
    {
        if (!Uri.TryCreate(source, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps) return false;
        // Credentials are disclosed only back to the configured marketplace. This
        // prevents any third-party login iframe from receiving secrets by accident.
        var domain = new Uri(PortalUrl(account.Marketplace)).Host.Split('.');
        var expected = domain.Length >= 2 ? string.Join('.', domain[^2..]) : string.Join('.', domain);
        return uri.Host.Equals(expected, StringComparison.OrdinalIgnoreCase) ||
            uri.Host.EndsWith("." + expected, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Writes only while no workflow is running, so auto-login text never replaces a workflow's
    /// progress messages.
    /// </summary>
    private void AutoLoginNote(string text)
    {
        if (portalNote is not null && workflowCancellation is null && !onlineWorkflowBusy) portalNote.Text = text;
    }

    /// <summary>
    /// Runs on a "landing" message: it asks the page to open its sign-in form, but only when the
    /// vault entry exists and there is something to fill.
    /// </summary>
    private void OpenLoginForm()
    {
        var core = browser.CoreWebView2;
        if (core is null || !autoLoginEnabled || !IsLoginHost(core.Source)) return;
        var stored = PortalCredentialVault.Read(account.Id);
        if (stored is null) { AutoLoginNote("Auto login: No entry found in Windows Credential Manager. Turn auto login off and on again."); return; }
        // Nothing to fill: the stored user and password are both empty and the account name holds
        // no email.
        if (stored.User.Length == 0 && stored.Password.Length == 0 && !account.Name.Contains('@')) return;
        core.ExecuteScriptAsync("window.__omsLoginOpen&&window.__omsLoginOpen()");
    }

    /// <summary>
    /// Runs as async void from click and message handlers, so vault, WebView and COM errors are
    /// caught here and end the attempt quietly.
    /// </summary>
    private async void RequestLoginFill()
    {
        try
        {
            var core = browser.CoreWebView2;
            if (core is null || !autoLoginEnabled || !IsLoginHost(core.Source)) return;
            var stored = PortalCredentialVault.Read(account.Id);
            if (stored is null) { AutoLoginNote("Auto login: No entry found in Windows Credential Manager. Turn auto login off and on again."); return; }
            // An email-like account name takes priority over the stored user.
            var user = account.Name.Contains('@') ? account.Name.Trim() : stored.User;
            if (user.Length == 0 && stored.Password.Length == 0) { AutoLoginNote("Auto login: Email is missing from the account name. Sign in manually once so OMS can remember it."); return; }
            // System.Text.Json keeps the member names, so the page function gets the keys user,
            // Password and continue_.
            var script = $"window.__omsLoginFill&&window.__omsLoginFill({JsonSerializer.Serialize(new { user, stored.Password, continue_ = true })})";
            // The script result is JSON text, and the flags are read from it by plain substring
            // checks.
            var result = await core.ExecuteScriptAsync(script);
            // Both fields missing means the helper did not recognize the form; otherwise a fill
            // report picks the password or email-only message.
            if (result.Contains("\"user\":false", StringComparison.Ordinal) &&
                result.Contains("\"password\":false", StringComparison.Ordinal))
            {
                AutoLoginNote("Auto login: Could not recognize the sign-in form.");
            }
            else if (portalNote is not null && workflowCancellation is null && !onlineWorkflowBusy && result.Contains("\"filled\":true", StringComparison.Ordinal))
                portalNote.Text = result.Contains("\"password\":true", StringComparison.Ordinal) && stored.Password.Length > 0
                    ? "Auto login: Email and password entered, and Login clicked. Enter your OTP."
                    : $"Auto login: {user} entered, and Next clicked. Enter the password or OTP when prompted.";
        }
        catch (Exception error) when (
            error is System.ComponentModel.Win32Exception or InvalidOperationException or
            System.Runtime.InteropServices.COMException) { }
    }

    /// <summary>
    /// Shares the message channel with the image fetchers, whose replies lack omsLogin and are
    /// ignored here. Messages from hosts outside the portal domain never trigger fills or saves;
    /// only "need" and "landing" from such hosts produce an explanatory note.
    /// </summary>
    private void OnLoginMessage(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
    {
        try
        {
            if (!autoLoginEnabled) return;
            using var doc = JsonDocument.Parse(e.WebMessageAsJson);
            var root = doc.RootElement;
            if (root.ValueKind != JsonValueKind.Object ||
                !root.TryGetProperty("omsLogin", out _) ||
                !root.TryGetProperty("kind", out var kind)) return;
            if (!IsLoginHost(e.Source))
            {
                if (kind.GetString() is "need" or "landing")
                {
                    var host = Uri.TryCreate(e.Source, UriKind.Absolute, out var uri) ? uri.Host : "?";
                    AutoLoginNote($"Auto login: For security, automatic entry is disabled on this site ({host}).");
                }
                return;
            }
            switch (kind.GetString())
            {
                // "need" fills the form, "landing" opens it, "diag" shows the page's diagnosis,
                // and "submit" stores what the user typed.
                case "need": RequestLoginFill(); break;
                case "landing": OpenLoginForm(); break;
                case "diag":
                    if (portalNote is not null && workflowCancellation is null && !onlineWorkflowBusy && root.TryGetProperty("info", out var info))
                        portalNote.Text = $"Auto login: Sign-in form not recognized ({info.GetString()}). Please share this message with support.";
                    break;
                case "submit":
                    var user = root.TryGetProperty("user", out var u) ? u.GetString() ?? "" : "";
                    var password = root.TryGetProperty("password", out var p) ? p.GetString() ?? "" : "";
                    // A submit with both fields empty leaves the vault unchanged.
                    if (user.Length == 0 && password.Length == 0) break;
                    PortalCredentialVault.Save(account.Id, user, password);
                    break;
            }
        }
        catch (Exception error) when (error is JsonException or
            System.ComponentModel.Win32Exception or InvalidOperationException) { }
    }

    /// <summary>
    /// Runs only with a workspace. Each run skips while a workflow or another sync is busy, or when
    /// the reader does not allow the current URL. It then applies the rows it read and records a
    /// summary, refreshing and updating the note only when rows changed.
    /// </summary>
    private void StartStatusSync(WorkspaceStore? workspace, Action? refreshed, TextBlock note)
    {
        if (workspace is null) return;
        async Task SyncAsync()
        {
            if (capturingStatus || workflowCancellation is not null ||
                onlineWorkflowBusy || browser.CoreWebView2 is null) return;
            var source = browser.CoreWebView2.Source;
            if (!PortalStatusReader.Allowed(account.Marketplace, source)) return;
            // Set after every early return, so the finally block always clears a flag that this
            // run set itself.
            capturingStatus = true;
            try
            {
                var raw = await browser.CoreWebView2.ExecuteScriptAsync(
                    PortalStatusReader.ReadScript);
                var rows = PortalStatusReader.Parse(raw);
                workspace.SaveConnection(account.Id, source);
                var changed = workspace.ApplyPortalRows(account.Id, rows, source);
                workspace.RecordSync(account.Id,
                    $"Read-only portal sync: {rows.Count} explicitly observed rows; {changed} changed. Missing rows were not removed.",
                    rows.Count > 0);
                if (changed > 0)
                {
                    refreshed?.Invoke();
                    note.Text = $"Status sync updated {changed} saved order rows. Shipped / cancelled orders are archived locally. No marketplace action was sent.";
                }
            }
            catch (Exception error)
            {
                // A failed read is recorded as paused and no rows are applied.
                workspace.RecordSync(account.Id, $"Portal status sync paused: {error.Message}", false);
            }
            finally { capturingStatus = false; }
        }
        // Syncs every 30 seconds and after each completed navigation; the timer stops when the
        // window really closes.
        statusSyncTimer.Tick += async (_, _) => await SyncAsync();
        browser.CoreWebView2.NavigationCompleted += async (_, _) => await SyncAsync();
        Closed += (_, _) => statusSyncTimer.Stop();
        statusSyncTimer.Start();
    }

}
