/*
 * Reads order rows from a seller's portal page in a hidden WebView2 browser and hands them to the
 * workspace store. PollAsync opens a browser with a per-account profile folder, loads each URL
 * that Urls returns, then repeatedly runs the reader script and scrolls table containers to
 * collect rows keyed by identity. Collected rows go to WorkspaceStore.ApplyPortalRows, and a
 * summary goes to RecordSync. Cancellation propagates to the caller; any other error is recorded
 * as a failed sync.
 */
using Microsoft.Web.WebView2.Core;
using Oms.Infrastructure;
using System.Windows.Interop;

namespace Oms.Desktop;

public sealed class BackgroundPortalMonitor
{
    private readonly System.Windows.Window owner;
    private readonly WorkspaceStore store;

    public BackgroundPortalMonitor(System.Windows.Window owner, WorkspaceStore store)
    {
        this.owner = owner;
        this.store = store;
    }

    /// <summary>
    /// Scrolls every ancestor of a table or grid that is taller than 100 pixels and hides more than
    /// 5 pixels of content by the larger of 100 pixels or three quarters of its height, clamped at
    /// the bottom. For example, a 400 pixel box moves 300 pixels. It fires a bubbling scroll event
    /// and returns true if any box moved more than a pixel.
    /// </summary>
    private const string ScrollHiddenTable = @"(()=>{
  const nodes=new Set();
  for(const table of document.querySelectorAll('table,[role=table],[role=grid]')){
    for(let node=table.parentElement;node;node=node.parentElement){
      if(node.clientHeight>100&&node.scrollHeight>node.clientHeight+5)nodes.add(node);
    }
  }
  let moved=false;
  for(const node of nodes){const old=node.scrollTop;node.scrollTop=Math.min(node.scrollHeight-node.clientHeight,old+Math.max(100,node.clientHeight*.75));if(node.scrollTop>old+1){node.dispatchEvent(new Event('scroll',{bubbles:true}));moved=true;}}
  return moved;
})()";

    /// <summary>
    /// Returns a one-element list holding source when PortalStatusReader allows it for the
    /// marketplace, and an empty list otherwise.
    /// </summary>
    public static IReadOnlyList<string> Urls(Domain.Marketplace market, string source)
    {
        if (!PortalStatusReader.Allowed(market, source)) return Array.Empty<string>();
        var uri = new Uri(source);
        var path = uri.AbsolutePath;
        var orders = path.LastIndexOf("/orders/", StringComparison.OrdinalIgnoreCase);
        return new[] { source };
    }

    public async Task<int> PollAsync(Domain.SellerAccount account, Domain.PortalConnection connection, CancellationToken token)
    {
        // Declared outside the try so that finally can close whatever browser was created.
        CoreWebView2Controller controller = null;
        int changed = 0;
        int observed = 0;
        try
        {
            var targets = Urls(account.Marketplace, connection.OrdersUrl);
            if (targets.Count == 0) return 0;
            // Each account gets its own profile folder under the data root, so browser state such
            // as a sign-in persists per account between polls.
            var environment = await CoreWebView2Environment.CreateAsync(null, System.IO.Path.Combine(store.DataRoot, "BrowserProfiles", account.Id), null);
            token.ThrowIfCancellationRequested();
            // The browser is hosted in the owner window's native handle, so the owner must already
            // have been created.
            controller = await environment.CreateCoreWebView2ControllerAsync(new WindowInteropHelper(owner).Handle);
            controller.IsVisible = false;
            controller.Bounds = new System.Drawing.Rectangle(0, 0, 1200, 800);
            var core = controller.CoreWebView2;
            // Popups and downloads are suppressed, so the hidden browser only loads the page.
            core.NewWindowRequested += (_, e) => e.Handled = true;
            core.DownloadStarting += (_, e) => e.Cancel = true;
            foreach (var url in targets)
            {
                token.ThrowIfCancellationRequested();
                // RunContinuationsAsynchronously keeps the code after the await from running
                // inside the WebView2 event handler.
                var navigation = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                EventHandler<CoreWebView2NavigationCompletedEventArgs> completed = (_, e) => navigation.TrySetResult(e.IsSuccess);
                core.NavigationCompleted += completed;
                try
                {
                    core.Navigate(url);
                    // A failed navigation skips this URL, but exceeding 35 seconds throws
                    // TimeoutException, which ends the whole poll through the general catch.
                    if (!await navigation.Task.WaitAsync(TimeSpan.FromSeconds(35), token)) continue;
                }
                finally
                {
                    // The handler is removed so that later navigations cannot complete this
                    // TaskCompletionSource.
                    core.NavigationCompleted -= completed;
                }
                var wanted = new Uri(url);
                // If the page has moved to another path or host, for example after a redirect,
                // this URL is skipped without reading.
                if (!PortalStatusReader.Allowed(account.Marketplace, core.Source) || new Uri(core.Source).AbsolutePath != wanted.AbsolutePath) continue;
                // Keying rows by identity means a row seen again after scrolling is stored once,
                // with the later read replacing the earlier one.
                var rows = new Dictionary<string, Domain.PortalOrderRow>(StringComparer.Ordinal);
                for (int step = 0; step < 80; step++)
                {
                    // The first pass waits 1.5 seconds for the page to render and later passes
                    // wait 200 ms, so 80 passes add at most about 17.3 seconds of delay.
                    await Task.Delay(step == 0 ? 1500 : 200, token);
                    if (!PortalStatusReader.Allowed(account.Marketplace, core.Source) || new Uri(core.Source).AbsolutePath != wanted.AbsolutePath)
                    {
                        // If the page navigates away during reading, every row gathered for this
                        // URL is discarded.
                        rows.Clear();
                        break;
                    }
                    foreach (var row in PortalStatusReader.Parse(await core.ExecuteScriptAsync(PortalStatusReader.ReadScript)))
                        rows[row.Identity] = row;
                    // ExecuteScriptAsync returns JSON, so a moved scroll comes back as the string
                    // "true". Reading stops once scrolling stalls, but only after step 3 or after
                    // rows have been found.
                    if ((step >= 3 || rows.Count != 0) && await core.ExecuteScriptAsync(ScrollHiddenTable) != "true") break;
                }
                token.ThrowIfCancellationRequested();
                if (rows.Count > 0)
                {
                    observed += rows.Count;
                    changed += store.ApplyPortalRows(account.Id, rows.Values, url);
                }
            }
            // The sync counts as successful only when at least one row was observed.
            store.RecordSync(account.Id, $"Background read-only sync: {observed} observed rows, {changed} saved changes. No missing rows deleted.", observed > 0);
            return changed;
        }
        catch (OperationCanceledException)
        {
            // Rethrown so that cancellation reaches the caller and is not recorded as a failed
            // sync; finally still closes the browser.
            throw;
        }
        catch (Exception ex)
        {
            store.RecordSync(account.Id, "Background sync needs the seller sign-in or page review: " + ex.Message, false);
            // Returns the changes already saved before the failure.
            return changed;
        }
        finally
        {
            controller?.Close();
        }
    }
}
