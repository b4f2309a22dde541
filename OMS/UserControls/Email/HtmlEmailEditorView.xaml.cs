/*
 * Hosts a script-enabled HTML editor page in WebView2 and keeps the page's content in sync with
 * the two-way Html property through JSON web messages. Loaded creates the browser if needed and
 * starts core initialization. OnCoreReady applies settings, subscribes the page events and
 * navigates to SourceUrl. Once the page posts "editor-ready", Html is pushed with "set-html", and
 * "html-changed" replies are written back into Html, with _suppressPush preventing an echo.
 * FlushAsync posts "flush" and waits for the next "html-changed" or a timeout. Unloaded disposes
 * the browser and resets every flag, so the next Loaded starts over.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using OMS.Shared.Common.Helpers;

namespace OMS.UserControls.Email
{
    public partial class HtmlEmailEditorView : UserControl
    {
        /// <summary>
        /// Default number of milliseconds FlushAsync waits for the page's reply before returning
        /// anyway.
        /// </summary>
        private const int DefaultFlushTimeoutMs = 600;

        /// <summary>
        /// A change only navigates once the core is ready; a URL set earlier is picked up when
        /// OnCoreReady calls NavigateIfReady.
        /// </summary>
        public static readonly DependencyProperty SourceUrlProperty =
            DependencyProperty.Register(nameof(SourceUrl), typeof(string), typeof(HtmlEmailEditorView),
                new PropertyMetadata(null, OnSourceUrlChanged));

        /// <summary>
        /// Two-way by default, so HTML reported by the page flows back to a bound source without
        /// declaring Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.Register(nameof(Html), typeof(string), typeof(HtmlEmailEditorView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHtmlChanged));

        /// <summary>
        /// Set true when core initialization fails; after that, each completed navigation
        /// overwrites it with that navigation's outcome.
        /// </summary>
        public static readonly DependencyProperty LoadFailedProperty =
            DependencyProperty.Register(nameof(LoadFailed), typeof(bool), typeof(HtmlEmailEditorView),
                new PropertyMetadata(false));

        /// <summary>
        /// True only after OnCoreReady succeeds; it gates navigation and stops Loaded from starting
        /// initialization again.
        /// </summary>
        private bool _isCoreReady;
        /// <summary>
        /// True once the page has sent "editor-ready"; until then Html changes are not posted, and
        /// the current value is sent once the page is ready.
        /// </summary>
        private bool _editorReady;
        /// <summary>
        /// True only while page-supplied HTML is being written into Html, so OnHtmlChanged does not
        /// post it straight back to the page.
        /// </summary>
        private bool _suppressPush;
        /// <summary>
        /// The waiter of the latest FlushAsync call. It is completed by any "html-changed" message
        /// and cancelled by a newer flush or by unload.
        /// </summary>
        private TaskCompletionSource<bool> _flushTcs;

        /// <summary>
        /// Handlers are attached to the browser declared in the markup; OnLoaded attaches them
        /// again whenever it has to recreate the browser after an unload.
        /// </summary>
        public HtmlEmailEditorView()
        {
            InitializeComponent();
            webView.CoreWebView2InitializationCompleted += OnCoreReady;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public string SourceUrl
        {
            get => (string)GetValue(SourceUrlProperty);
            set => SetValue(SourceUrlProperty, value);
        }

        public string Html
        {
            get => (string)GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        public bool LoadFailed
        {
            get => (bool)GetValue(LoadFailedProperty);
            set => SetValue(LoadFailedProperty, value);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // After OnUnloaded the field is null, so a fresh browser is created, added to RootGrid
            // and wired again.
            if (webView == null)
            {
                webView = new Microsoft.Web.WebView2.Wpf.WebView2();
                RootGrid.Children.Add(webView);
                webView.CoreWebView2InitializationCompleted += OnCoreReady;
            }
            // Only starts initialization when the core is not ready; the rest of the setup happens
            // in OnCoreReady.
            if (!_isCoreReady)
                EnsureCoreAsync();
        }

        /// <summary>
        /// Detaches every page handler before disposing, then clears all flags so a later Loaded
        /// rebuilds the browser and waits for a new "editor-ready". Cancelling _flushTcs ends a
        /// pending FlushAsync at once, because its WhenAny completes on the cancelled task without
        /// throwing.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (webView == null)
                return;
            webView.CoreWebView2InitializationCompleted -= OnCoreReady;
            if (webView.CoreWebView2 != null)
            {
                webView.CoreWebView2.WebMessageReceived -= OnWebMessageReceived;
                webView.CoreWebView2.NavigationStarting -= OnNavigationStarting;
                webView.CoreWebView2.NavigationCompleted -= OnNavigationCompleted;
                webView.CoreWebView2.NewWindowRequested -= OnNewWindowRequested;
            }
            RootGrid.Children.Remove(webView);
            webView.Dispose();
            webView = null;
            _isCoreReady = false;
            _editorReady = false;
            _suppressPush = false;
            _flushTcs?.TrySetCanceled();
            _flushTcs = null;
        }

        private async void EnsureCoreAsync()
        {
            // Works on a local copy, so an unload that nulls the field during the await does not
            // affect this call.
            var wv = webView;
            if (wv == null)
                return;
            try
            {
                // On success the work continues in the CoreWebView2InitializationCompleted
                // handler; an exception here only marks LoadFailed.
                await wv.EnsureCoreWebView2Async();
            }
            catch (Exception)
            {
                LoadFailed = true;
            }
        }

        private void OnCoreReady(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Covers a failed initialization and also a browser that was removed before the event
            // fired.
            if (!e.IsSuccess || webView?.CoreWebView2 == null)
            {
                LoadFailed = true;
                return;
            }
            var s = webView.CoreWebView2.Settings;
            // Scripts and web messages are needed by the editor page and the message bridge;
            // context menus, dev tools and host objects are turned off.
            s.IsScriptEnabled = true;
            s.IsWebMessageEnabled = true;
            s.AreDefaultContextMenusEnabled = false;
            s.AreDevToolsEnabled = false;
            s.AreHostObjectsAllowed = false;
            // These four subscriptions are made only here and undone in OnUnloaded.
            webView.CoreWebView2.WebMessageReceived += OnWebMessageReceived;
            webView.CoreWebView2.NavigationStarting += OnNavigationStarting;
            webView.CoreWebView2.NavigationCompleted += OnNavigationCompleted;
            webView.CoreWebView2.NewWindowRequested += OnNewWindowRequested;
            _isCoreReady = true;
            // Navigates to any SourceUrl that was set before the core was ready.
            NavigateIfReady();
        }

        private static void OnSourceUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HtmlEmailEditorView)d).NavigateIfReady();
        }

        private void NavigateIfReady()
        {
            if (!_isCoreReady || webView?.CoreWebView2 == null)
                return;
            var url = SourceUrl;
            // Only absolute http or https URLs are navigated; null, empty or other schemes such as
            // "file:" are ignored silently.
            if (string.IsNullOrEmpty(url)
                || (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
                return;
            webView.CoreWebView2.Navigate(url);
        }

        private void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Navigation inside SourceUrl's origin stays in the view, other http(s) navigation is
            // cancelled and opened in the external browser, and any other scheme proceeds
            // untouched. For example, if SourceUrl uses port 8443, a link to the same host without
            // a port resolves to 443 and is opened externally.
            var uri = e.Uri;
            if (string.IsNullOrEmpty(uri))
                return;
            var src = SourceUrl;
            if (!string.IsNullOrEmpty(src) && IsOwnOrigin(uri, src))
                return;
            if (uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                e.Cancel = true;
                BrowserHelper.OpenLink(uri);
            }
        }

        /// <summary>
        /// Compares scheme, host (case-insensitive) and port; path and query are ignored. Uri fills
        /// in default ports, so an explicit ":443" matches an implicit https URL. Unparseable input
        /// counts as a different origin.
        /// </summary>
        private static bool IsOwnOrigin(string uri, string sourceUrl)
        {
            try
            {
                var expected = new Uri(sourceUrl);
                var actual = new Uri(uri);
                return string.Equals(expected.Scheme, actual.Scheme, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(expected.Host, actual.Host, StringComparison.OrdinalIgnoreCase)
                    && expected.Port == actual.Port;
            }
            catch
            {
                return false;
            }
        }

        private static void OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Marking the request handled stops WebView2 from opening its own popup window; a
            // non-blank target goes to the external browser instead.
            e.Handled = true;
            if (!string.IsNullOrWhiteSpace(e.Uri))
                BrowserHelper.OpenLink(e.Uri);
        }

        private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // A later successful navigation clears an earlier failure flag.
            LoadFailed = !e.IsSuccess;
        }

        private void OnWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Messages are JSON objects with a string "type"; unknown types are ignored. A
            // non-object message, such as a bare string, makes TryGetProperty throw, and the catch
            // below absorbs it.
            var json = e.WebMessageAsJson;
            if (string.IsNullOrWhiteSpace(json))
                return;
            try
            {
                using var doc = JsonDocument.Parse(json);
                var root = doc.RootElement;
                if (!root.TryGetProperty("type", out var typeProp))
                    return;
                var type = typeProp.GetString();
                switch (type)
                {
                    case "editor-ready":
                        // The page can now receive messages, so the current Html is sent;
                        // PostSetHtml turns null into an empty string.
                        _editorReady = true;
                        PostSetHtml(Html);
                        break;
                    case "html-changed":
                        // A missing "html" field becomes an empty string, a JSON null becomes
                        // null, and a non-string value throws into the catch.
                        var newHtml = root.TryGetProperty("html", out var htmlProp) ? htmlProp.GetString() : string.Empty;
                        // The finally block resets the flag even if setting the property throws,
                        // so later local edits are still pushed.
                        _suppressPush = true;
                        try { Html = newHtml; } finally { _suppressPush = false; }
                        // Any "html-changed" completes a pending flush, whether or not it answers
                        // that flush.
                        _flushTcs?.TrySetResult(true);
                        break;
                }
            }
            catch (Exception)
            {
                // Malformed messages are non-fatal.
            }
        }

        /// <summary>
        /// Drops changes made before "editor-ready", since those are sent on ready, and changes
        /// that came from the page itself.
        /// </summary>
        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = (HtmlEmailEditorView)d;
            if (!v._editorReady)
                return;
            if (v._suppressPush)
                return;
            v.PostSetHtml((string)e.NewValue);
        }

        private void PostSetHtml(string html)
        {
            // No-op without a core; builds, for example, {"type":"set-html","html":""} for null
            // input, and drops any posting failure.
            if (webView?.CoreWebView2 == null)
                return;
            try
            {
                var msg = JsonSerializer.Serialize(new { type = "set-html", html = html ?? string.Empty });
                webView.CoreWebView2.PostWebMessageAsJson(msg);
            }
            catch (Exception)
            {
                // Posting failed; drop silently.
            }
        }

        public void InsertToken(string token)
        {
            // Unlike Html pushes, this does not check _editorReady; it only needs the core to
            // exist. A null token is sent as an empty string.
            if (webView?.CoreWebView2 == null)
                return;
            try
            {
                var msg = JsonSerializer.Serialize(new { type = "insert-token", token = token ?? string.Empty });
                webView.CoreWebView2.PostWebMessageAsJson(msg);
            }
            catch (Exception)
            {
                // Posting failed; drop silently.
            }
        }

        /// <summary>
        /// Lets a caller make Html reflect the page's latest edits before reading it. It returns
        /// after the next "html-changed" or after timeoutMs, whichever comes first, and reports
        /// neither outcome. With the default 600 ms and no reply, Html stays unchanged.
        /// </summary>
        public async Task FlushAsync(int timeoutMs = DefaultFlushTimeoutMs)
        {
            if (webView?.CoreWebView2 == null)
                return;
            // Only the latest flush is tracked; the previous caller's wait ends immediately.
            _flushTcs?.TrySetCanceled();
            // Keeps the awaiting continuation from running inline inside OnWebMessageReceived when
            // TrySetResult is called there.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _flushTcs = tcs;
            try
            {
                var msg = JsonSerializer.Serialize(new { type = "flush" });
                webView.CoreWebView2.PostWebMessageAsJson(msg);
            }
            catch (Exception)
            {
                // If the post fails, there is no reply to wait for, so the method returns at once.
                _flushTcs = null;
                return;
            }
            await Task.WhenAny(tcs.Task, Task.Delay(timeoutMs));
            // Clears the field only if no newer flush has replaced it in the meantime.
            if (_flushTcs == tcs)
                _flushTcs = null;
        }
    }
}
