// Stand-in for FlipkartWorkflow, Oms.Desktop's automation of the Flipkart seller portal (an outside
// server), which PortalWindow starts from its Flipkart button. Its source is not in the repository
// (only its reply types FlipkartReply/FlipkartRow/FlipkartScope are), and neither is the portal
// adapter script it runs (FlipkartPortal.js, read by PortalScripts). This plain stand-in takes the
// caller's arguments and refuses to run, so the portal window shows why instead of acting on the
// seller's orders. Compiled into Oms.Desktop by its project file.
using Microsoft.Web.WebView2.Wpf;
using Oms.Domain;
using Oms.Infrastructure;

namespace Oms.Desktop;

internal sealed class FlipkartWorkflow(WebView2 browser, System.Windows.Window owner, SellerAccount account, WorkspaceStore store,
    Action<string> progress, Func<TaskCompletionSource<string>> armDownload, Action disarmDownload, Action refresh, Action? autoPrintLabels)
{
    internal Task<string> Run(CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        throw new InvalidOperationException("Flipkart order automation is not part of this build; no order was accepted.");
    }
}
