/*
 * Renders email HTML read-only in WebView2, with scripts and web messages disabled. Each Html
 * value is wrapped by EmailHtmlDocumentBuilder.BuildDocument and shown with NavigateToString. A
 * value set before the core is ready is held in _pendingHtml and rendered by OnCoreReady. Link
 * navigation and popup requests with external schemes are cancelled and passed to
 * BrowserHelper.OpenLink. Unloaded disposes the browser and clears _isCoreReady, and the next
 * Loaded rebuilds it.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Email;

namespace OMS.UserControls.Email
{
    public partial class HtmlEmailView : UserControl
    {
        // Size limit for CoreWebView2.NavigateToString content;
        // oversized bodies render as an empty document rather than throwing.
        private const int MaxNavigateToStringBytes = 2_097_152;

        /// <summary>
        /// One-way property; every change goes through Render, which either displays the value or
        /// queues it.
        /// </summary>
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.Register(nameof(Html), typeof(string), typeof(HtmlEmailView),
                new PropertyMetadata(null, OnHtmlChanged));

        private bool _isCoreReady;
        /// <summary>
        /// Holds the latest value requested before the core was ready; only a successful render
        /// clears it.
        /// </summary>
        private string _pendingHtml;

        public HtmlEmailView()
        {
            InitializeComponent();
            webView.CoreWebView2InitializationCompleted += OnCoreReady;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public string Html
        {
            get => (string)GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Recreates and wires a browser when an earlier unload has disposed the previous one.
            if (webView == null)
            {
                webView = new Microsoft.Web.WebView2.Wpf.WebView2();
                RootGrid.Children.Add(webView);
                webView.CoreWebView2InitializationCompleted += OnCoreReady;
            }
            if (!_isCoreReady)
                EnsureCoreAsync();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Full teardown releases the browser process; next Loaded rebuilds it from scratch.
            if (webView == null)
                return;
            webView.CoreWebView2InitializationCompleted -= OnCoreReady;
            if (webView.CoreWebView2 != null)
            {
                webView.CoreWebView2.NewWindowRequested -= OnNewWindowRequested;
                webView.CoreWebView2.NavigationStarting -= OnNavigationStarting;
            }
            RootGrid.Children.Remove(webView);
            webView.Dispose();
            webView = null;
            _isCoreReady = false;
        }

        /// <summary>
        /// If initialization throws, _isCoreReady stays false and the pending HTML stays queued;
        /// the next Loaded tries again.
        /// </summary>
        private async void EnsureCoreAsync()
        {
            var wv = webView;
            if (wv == null)
                return;
            try
            {
                await wv.EnsureCoreWebView2Async();
            }
            catch (Exception)
            {
                // WebView2 could not be initialized — display remains blank.
            }
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var v = (HtmlEmailView)d;
            v.Render((string)e.NewValue);
        }

        private void OnCoreReady(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // On failure the view stays blank and nothing is marked ready.
            if (!e.IsSuccess || webView?.CoreWebView2 == null)
                return;
            var s = webView.CoreWebView2.Settings;
            // The content is only displayed, so scripts, messaging, menus, dev tools and host
            // objects are all off.
            s.IsScriptEnabled = false;
            s.IsWebMessageEnabled = false;
            s.AreDefaultContextMenusEnabled = false;
            s.AreDevToolsEnabled = false;
            s.AreHostObjectsAllowed = false;
            webView.CoreWebView2.NewWindowRequested += OnNewWindowRequested;
            webView.CoreWebView2.NavigationStarting += OnNavigationStarting;
            _isCoreReady = true;
            // Renders the queued value if there is one, otherwise the current Html.
            Render(_pendingHtml ?? Html);
        }

        private void Render(string html)
        {
            // Before the core is ready, only the latest value is kept; earlier ones are
            // overwritten.
            if (!_isCoreReady || webView?.CoreWebView2 == null)
            {
                _pendingHtml = html;
                return;
            }
            var wrapped = EmailHtmlDocumentBuilder.BuildDocument(html);
            // Measures UTF-8 bytes, not characters. For example, 1,000,000 three-byte characters
            // make 3,000,000 bytes, which exceeds the 2,097,152 limit, so the document built from
            // null is shown instead.
            if (Encoding.UTF8.GetByteCount(wrapped) >= MaxNavigateToStringBytes)
            {
                webView.CoreWebView2.NavigateToString(EmailHtmlDocumentBuilder.BuildDocument(null));
                return;
            }
            webView.CoreWebView2.NavigateToString(wrapped);
            _pendingHtml = null;
        }

        private static void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // The document's own load and any non-external URI proceed; only http, https and
            // mailto links leave the view.
            if (IsExternal(e.Uri))
            {
                e.Cancel = true;
                BrowserHelper.OpenLink(e.Uri);
            }
        }

        private static void OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Suppresses WebView2's own popup window and forwards any non-blank target to the
            // external browser.
            e.Handled = true;
            if (!string.IsNullOrWhiteSpace(e.Uri))
                BrowserHelper.OpenLink(e.Uri);
        }

        private static bool IsExternal(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                return false;
            return uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                || uri.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase);
        }
    }
}
