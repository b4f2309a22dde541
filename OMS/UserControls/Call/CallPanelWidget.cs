/*
 * Hosts a WebView2 browser and sends a page's request for a new window to the system shell
 * instead, but only for absolute http or https addresses. The handler is attached after the
 * browser core finishes initializing and is detached in Dispose.
 */
namespace OMS.UserControls.Call;

using System;
using System.Diagnostics;

using Microsoft.Web.WebView2.Core;

using OMS.View.Core.UserControls.Base;

public partial class CallPanelWidget : BaseChildControl, IDisposable
{
    #region Constructors and Destructors

    public CallPanelWidget()
    {
        this.InitializeComponent();
        // NewWindowRequested can only be hooked once CoreWebView2 exists, so subscribing waits for
        // this event.
        this.webView.CoreWebView2InitializationCompleted += this.OnCoreWebView2InitializationCompleted;
    }

    public void Dispose()
    {
        if (this.webView != null)
        {
            this.webView.CoreWebView2InitializationCompleted -= this.OnCoreWebView2InitializationCompleted;

            if (this.webView.CoreWebView2 != null)
            {
                this.webView.CoreWebView2.NewWindowRequested -= OnNewWindowRequested;
            }

            this.webView.Dispose();
            // Nulling the field makes a second Dispose call do nothing.
            this.webView = null;
        }
    }
    #endregion
    #region Methods

    private void OnCoreWebView2InitializationCompleted(
        object _,
        CoreWebView2InitializationCompletedEventArgs args)
    {
        if (args.IsSuccess == false || this.webView?.CoreWebView2 == null)
        {
            return;
        }

        this.webView.CoreWebView2.NewWindowRequested += OnNewWindowRequested;
    }

    private static void OnNewWindowRequested(
        object _,
        CoreWebView2NewWindowRequestedEventArgs args)
    {
        // Marking the request handled stops WebView2 from opening its own popup, even when the
        // address is then rejected.
        args.Handled = true;

        if (string.IsNullOrWhiteSpace(args.Uri) == false && IsWebUri(args.Uri, out var uri))
        {
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }
    }

    private static bool IsWebUri(string value, out Uri uri)
    {
        return Uri.TryCreate(value, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
    #endregion
}
