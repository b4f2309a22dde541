/*
 * Drives a seller's supplier portal page inside an embedded WebView2, where each portal step is a
 * named function of an injected script, run through Call. Results come back as web messages that
 * are matched to the call by a per-call id. Run asks the user for a scope, then accepts either the
 * rows already selected on the portal or all Pending rows in rounds of up to AllChunk. After
 * acceptance is confirmed, it waits for exactly those Sub-order IDs to appear in Ready to Ship and
 * downloads their labels. Every portal read is saved through SaveSnapshot, and each label PDF is
 * checked page by page against the chosen IDs before it becomes a document. The scope field, taken
 * from each snapshot, is injected into later scripts as expectedScope, and autoPrint, set in the
 * scope dialog, decides whether labels are printed after a batch.
 */
using System.Text.Json;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Oms.Domain;
using Oms.Infrastructure;

namespace Oms.Desktop;
internal sealed class MeeshoWorkflow
{
    private readonly WebView2 _browser;
    private readonly Window _owner;
    private readonly SellerAccount _account;
    private readonly WorkspaceStore _store;
    private readonly Action<string> _progress;
    /// <summary>
    /// Returns a completion source for the next browser download; FetchLabelPdf arms it before the
    /// label click and returns the string it completes with.
    /// </summary>
    private readonly Func<TaskCompletionSource<string>> _armDownload;
    private readonly Action _refresh;
    private readonly Action<IReadOnlyList<string>>? _documentImported;
    /// <summary>
    /// Invoked in FetchLabelPdf's finally block, whether or not the download arrived.
    /// </summary>
    private readonly Action? _disarmDownload;
    private readonly Action? _autoPrintLabels;
    /// <summary>
    /// Last Scope reported by a portal snapshot; it is serialized into every later script as
    /// expectedScope and is JSON null until the first snapshot.
    /// </summary>
    private string? scope;
    /// <summary>
    /// Written by AskScope from the dialog even when the dialog is cancelled; read at the end of
    /// ProcessBatch.
    /// </summary>
    private bool autoPrint;
    public MeeshoWorkflow(WebView2 browser,Window owner,SellerAccount account,WorkspaceStore store,Action<string> progress,Func<TaskCompletionSource<string>> armDownload,Action refresh,Action<IReadOnlyList<string>>? documentImported=null,Action? disarmDownload=null,Action? autoPrintLabels=null) { _browser=browser;_owner=owner;_account=account;_store=store;_progress=progress;_armDownload=armDownload;_refresh=refresh;_documentImported=documentImported;_disarmDownload=disarmDownload;_autoPrintLabels=autoPrintLabels; }
    /// <summary>
    /// Call pastes this text into every script it runs and then invokes oms[method], so the portal
    /// functions are defined afresh on each call.
    /// </summary>
    private static string Script=>PortalScripts.ProductPhotos+"\n"+PortalScripts.Meesho;

    /// <summary>
    /// Runs one named portal function and returns its reply. Progress messages with the same id go
    /// to _progress, and a reply with Ok false becomes a MeeshoPortalException carrying its Code
    /// and Error. With no reply within 15 minutes, WaitAsync throws TimeoutException; cancelling
    /// the token throws OperationCanceledException. In both cases the script is flagged as
    /// cancelled on the page.
    /// </summary>
    private async Task<MeeshoReply> Call(string method,object? payload,CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var core=_browser.CoreWebView2 ?? throw new InvalidOperationException("Wait for the seller page to load.");
        // The id is a 32-digit hex GUID; key is the same id as a JSON string literal, so it can be
        // pasted into script text and used as a property name.
        string id=Guid.NewGuid().ToString("N"),key=JsonSerializer.Serialize(id);
        // Asynchronous continuations keep the awaiting workflow from running inline inside the
        // WebView2 event handler.
        var completion=new TaskCompletionSource<MeeshoReply>(TaskCreationOptions.RunContinuationsAsynchronously);
        void Receive(object? sender,CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                // Messages that are not from the supplier portal's HTTPS host are ignored, so no
                // other page can complete the call.
                if(!Uri.TryCreate(e.Source,UriKind.Absolute,out var origin)||
                   origin.Scheme!=Uri.UriSchemeHttps||origin.Host!="supplier.meesho.com")return;
                using var document=JsonDocument.Parse(e.WebMessageAsJson);
                var root=document.RootElement;
                // Several calls can be in flight at once, so messages carrying another call's id
                // are skipped.
                if(!root.TryGetProperty("id",out var messageId)||messageId.GetString()!=id)return;
                // A progress message never completes the call; the script sends progress and the
                // reply as separate messages.
                if(root.TryGetProperty("progress",out var progress)){_progress(progress.GetString()??"");return;}
                // A reply that deserializes to null is replaced by a reply carrying an Error text,
                // so callers always get an object.
                if(root.TryGetProperty("reply",out var reply))
                    completion.TrySetResult(JsonSerializer.Deserialize<MeeshoReply>(reply,JsonOptions)??new(){Error="The portal returned an empty result."});
            }catch(JsonException ex){completion.TrySetException(new InvalidOperationException("The portal returned unreadable order data.",ex));}
        }
        // The handler is subscribed before the script starts, so an early reply cannot be missed.
        core.WebMessageReceived+=Receive;
        // The outer function starts an async block and returns at once; the real result arrives
        // only through postMessage. Script errors become a reply with ok false, using e.omsCode or
        // 'PortalLayout' as the code. Portal functions can poll cancelled(), which reads the flag
        // the finally block below sets, and the script's own finally removes that flag.
        string script=
            "(()=>{const id="+key+";"+
            "const send=value=>window.chrome.webview.postMessage({id,...value});"+
            "const cancelled=()=>!!window.__omsCancelled?.[id];"+
            "const report=message=>send({progress:message});"+
            "(async()=>{"+
            "try{const expectedScope="+JsonSerializer.Serialize(scope)+";"+Script+";send({reply:await oms["+JsonSerializer.Serialize(method)+"]("+JsonSerializer.Serialize(payload)+")});}"+
            "catch(e){send({reply:{ok:false,code:e.omsCode||'PortalLayout',error:String(e.message||e)}});}"+
            "finally{if(window.__omsCancelled)delete window.__omsCancelled[id];}"+
            "})();"+
            "})()";
        try
        {
            // This completes once the outer function has returned, long before the async portal
            // work ends; the reply is awaited separately.
            await core.ExecuteScriptAsync(script);
            var reply=await completion.Task.WaitAsync(TimeSpan.FromMinutes(15),token);
            if(!reply.Ok) throw new MeeshoPortalException(reply.Code,reply.Error);
            return reply;
        }
        finally
        {
            core.WebMessageReceived-=Receive;
            // IsCompleted is true for a set result or a set exception, so the cancel flag is
            // written only after a timeout or a cancellation. If the page can no longer run
            // scripts, the InvalidOperationException is ignored so the original error propagates.
            if(!completion.Task.IsCompleted)try{await core.ExecuteScriptAsync($"(window.__omsCancelled ||= {{}})[{key}]=true;");}catch(InvalidOperationException){}
        }
    }
    /// <summary>
    /// Fetches one image per SKU, grouping case-insensitively, and gives every row of the group the
    /// same path and thumbnail. For rows with SKUs "A", "a" and "B", that means two fetches, and
    /// the progress count goes 1, then 2.
    /// </summary>
    private async Task LoadImages(MeeshoReply snapshot,CancellationToken token)
    {
        int count=0;
        foreach(var group in snapshot.Rows.GroupBy(r=>r.Sku,StringComparer.OrdinalIgnoreCase))
        {
            token.ThrowIfCancellationRequested();
            // Uses the first non-blank ImageUrl in the group, or an empty string when none has
            // one.
            string url=group.Select(r=>r.ImageUrl).FirstOrDefault(s=>!string.IsNullOrWhiteSpace(s))??"";
            string path=await MarketplaceImageCache.FetchAsync(_store,_account,group.Key,url,token,async(bytes,cancellation)=>
            {
                var reply=await Call("decodeImage",new{base64=Convert.ToBase64String(bytes)},cancellation);
                int characters=reply.ImageBase64.Length;
                // The portal's decoded bytes are accepted only when the returned base64 is
                // non-empty and shorter than 12,582,912 characters; otherwise the decoder returns
                // null.
                return characters>0&&characters<12_582_912?Convert.FromBase64String(reply.ImageBase64):null;
            },false,null);
            var thumbnail=MarketplaceImageCache.Thumbnail(path);
            foreach(var row in group)
            {
                row.ProductImagePath=path;
                row.ProductImage=thumbnail;
            }
            // An unknown portal total is shown as "?".
            _progress($"Read {snapshot.Rows.Count} / {snapshot.Total?.ToString()??"?"} suborders. Loading product images: {++count} SKUs…");
        }
    }
    /// <summary>
    /// Grouping uses the trimmed SKU case-insensitively, and rows with a blank SKU are skipped.
    /// With missingOnly, SKUs that already have a stored photo are skipped. For each SKU, portal
    /// errors and timeouts are swallowed, so a photo failure never stops acceptance or label
    /// download.
    /// </summary>
    private async Task RememberSelectedPhotos(IEnumerable<MeeshoPendingRow> rows,CancellationToken token,bool missingOnly=false)
    {
        var products=rows.Where(row=>!string.IsNullOrWhiteSpace(row.Sku)).GroupBy(row=>row.Sku.Trim(),StringComparer.OrdinalIgnoreCase);
        foreach(var product in products)
        {
            token.ThrowIfCancellationRequested();
            if(missingOnly&&_store.ProductPhoto(_account.Id,product.Key)is not null)continue;
            string url=product.Select(row=>row.ImageUrl).FirstOrDefault(value=>!string.IsNullOrWhiteSpace(value))??"";
            // The selection and URL are recorded first with no bytes, so they are kept even if the
            // capture below fails.
            _store.RememberMeeshoSelectedSku(_account.Id,product.Key,url,null);
            _progress($"Saving selected Meesho product photo: {product.Key}…");
            // The cache's last callback stores the bytes it produces in captured. Only
            // MeeshoPortalException and TimeoutException are caught here; other errors still
            // propagate.
            try
            {
                byte[]? captured=null;
                await MarketplaceImageCache.FetchAsync(_store,_account,product.Key,url,token,async(bytes,cancellation)=>
                {
                    var reply=await Call("decodeImage",new{base64=Convert.ToBase64String(bytes)},cancellation);
                    int length=reply.ImageBase64.Length;
                    return length>0&&length<11_184_812?Convert.FromBase64String(reply.ImageBase64):null;
                },false,png=>captured=png);
                // Fallback used only when nothing was captured and the URL is absolute HTTPS: the
                // portal page loads and decodes the image itself.
                if(captured is null&&Uri.TryCreate(url,UriKind.Absolute,out var absolute)&&absolute.Scheme==Uri.UriSchemeHttps)
                {
                    var decoded=await Call("decodeImage",new{url},token);
                    int characters=decoded.ImageBase64.Length;
                    if(characters>0&&characters<11_184_812)captured=Convert.FromBase64String(decoded.ImageBase64);
                }
                // The second record, with bytes, is written only for 1 to 8,388,608 bytes.
                if(captured is { Length: >0 and <=8_388_608 })_store.RememberMeeshoSelectedSku(_account.Id,product.Key,url,captured);
            }
            catch(MeeshoPortalException){}
            catch(TimeoutException){}
        }
    }
    /// <summary>
    /// The order of these steps matters. IDs are normalized first so that existing orders can be
    /// looked up by row.LineId. Missing placed dates are then filled in before Snapshot() and
    /// Order() are built. Only after the store is updated are states read back onto the rows. A
    /// given activeBatch marks the rows as a new batch; otherwise the store's latest accepted batch
    /// is shown with ActiveBatchIsNew false.
    /// </summary>
    private void SaveSnapshot(MeeshoReply snapshot,bool ready,string? activeBatch=null)
    {
        _store.NormalizeMeeshoSuborderIds(_account.Id);
        // When several stored orders share a LineId, the first one's OrderDate is used; keys
        // compare ordinally.
        var observedDates=_store.Orders(_account.Id).GroupBy(open=>open.LineId,StringComparer.Ordinal).ToDictionary(group=>group.Key,group=>group.First().OrderDate,StringComparer.Ordinal);
        foreach(var row in snapshot.Rows)
            if(string.IsNullOrWhiteSpace(row.OrderPlacedRaw)&&
               observedDates.TryGetValue(row.LineId,out string? observedAt))
                row.OrderPlacedRaw=observedAt;
        _store.ObserveSuborders(_account.Id,snapshot.Rows.Select(r=>r.Snapshot()),ready);
        _store.ImportOrders(_account.Id,snapshot.Rows.Select(r=>r.Order(ready?"Ready to Ship":"Pending")));
        var states=_store.Suborders(_account.Id);
        string? savedActiveBatch=activeBatch??_store.LatestAcceptedBatch(_account.Id);
        // One timestamp is shared by every row of this snapshot.
        var observationTime=DateTimeOffset.UtcNow;
        for(int i=0;i<snapshot.Rows.Count;i++)
        {
            var row=snapshot.Rows[i];
            row.State=states.GetValueOrDefault(row.LineId);
            row.ActiveBatchId=savedActiveBatch;
            row.ActiveBatchIsNew=activeBatch is not null;
            // PortalPosition keeps the row's index in the portal's reading order.
            row.PortalPosition=i;
            row.ObservedAt=observationTime;
        }
    }
    /// <summary>
    /// Reads Ready to Ship without accepting anything, saves it, loads images, then lets the user
    /// pick rows. Returns null if the dialog is not confirmed.
    /// </summary>
    public async Task<MeeshoDownloadResult?> DownloadReadyToShipLabels(CancellationToken token)
    {
        _progress("Reading live Meesho Ready to Ship orders; acceptance will not be repeated.");
        // Scope is updated before any further Call, so later scripts carry this snapshot's scope.
        var snapshot=await Call("readySnapshot",null,token);scope=snapshot.Scope;SaveSnapshot(snapshot,true);
        await LoadImages(snapshot,token);
        _refresh();
        var selected=ChooseReadyToShip(snapshot);
        return selected is null?null:await DownloadRows(snapshot,selected,token);
    }
    /// <summary>Ready-to-Ship-only recovery for accepted suborders whose labels were not downloaded yet.</summary>
    public async Task<MeeshoDownloadResult?> RetryAcceptedLabels(CancellationToken token)
    {
        _progress("Opening Ready to Ship to retry labels only. No order will be accepted again.");
        // WaitReady with an empty ID list returns the first successful snapshot, because All over
        // an empty list is true.
        await Call("ready",null,token);
        var ready=await WaitReady([],token);scope=ready.Scope;SaveSnapshot(ready,true);
        var states=_store.Suborders(_account.Id);
        // Only rows whose stored state has AcceptedAt set and LabelDownloadedAt unset qualify;
        // rows with no stored state are excluded.
        var accepted=ready.Rows.Where(r=>states.TryGetValue(r.LineId,out var state)&&state.AcceptedAt is not null&&state.LabelDownloadedAt is null).ToArray();
        if(accepted.Length==0)
        {
            _progress("No OMS-accepted suborders awaiting labels were found in Ready to Ship. Use Meesho Online to choose existing labels for reprint.");
            return null;
        }
        return await DownloadRows(ready,accepted,token);
    }
    /// <summary>
    /// Polls readySnapshot every 500 ms until every id appears, giving up after two minutes. The
    /// deadline is checked only between polls. WrongTab, NoRows and ListUpdating are treated as not
    /// yet ready, while other portal errors propagate. For ids [A, B], a snapshot that shows only A
    /// leads to another poll.
    /// </summary>
    private async Task<MeeshoReply> WaitReady(IReadOnlyList<string> ids,CancellationToken token)
    {
        var deadline=DateTime.UtcNow.AddMinutes(2);
        while(DateTime.UtcNow<deadline)
        {
            token.ThrowIfCancellationRequested();
            try
            {
                var current=await Call("readySnapshot",new{ids},token);
                if(ids.All(id=>current.Rows.Any(r=>r.LineId==id)))return current;
            }
            catch(MeeshoPortalException ex) when(ex.Code is "WrongTab" or "NoRows" or "ListUpdating")
            { }
            _progress("Meesho accepted the order(s). Waiting for the exact Sub-order IDs to appear in Ready to Ship…");
            await Task.Delay(500,token);
        }
        // canSplit is false: the suborders are already accepted, so no split download is tried.
        throw new LabelDownloadException(
            "Accepted suborders are not yet available in Meesho Ready to Ship. They remain accepted. Use Retry labels only after the portal updates.",
            canSplit:false);
    }
    private async Task<MeeshoDownloadResult> DownloadRows(
        MeeshoReply snapshot,
        MeeshoPendingRow[] chosen,
        CancellationToken token)
    {
        // Only SKUs without a stored photo are fetched here; ProcessBatch has already fetched them
        // all for a fresh acceptance.
        await RememberSelectedPhotos(chosen,token,missingOnly:true);
        _refresh();
        // The batch runner receives the portal total, or the read row count when the total is
        // unknown, plus callbacks for fetching a PDF, importing it, reporting documents and
        // logging each failed group to history.
        var result=await MeeshoLabelBatchRunner.RunAsync(
            snapshot.Total??snapshot.Rows.Count,
            snapshot.Rows.Count,
            chosen,
            FetchLabelPdf,
            (file,rows)=>ImportVerifiedLabels(file,rows),
            docs=>_documentImported?.Invoke(docs),
            (rows,error)=>_store.AddHistory(_account.Id,"Meesho labels pending",rows.Length,
                $"{string.Join(";",rows.Select(r=>r.LineId))} | {error}"),
            _progress,
            token);
        _refresh();_progress(result.Summary);
        if(result.Failures.Count>0)
        {
            // At most eight failures are shown, each with up to eight IDs; a failure with 10 IDs
            // lists the first 8 followed by " …".
            string detail=string.Join("\n\n",result.Failures.Take(8).Select(f=>
                $"{string.Join(", ",f.SuborderIds.Take(8))}{(f.SuborderIds.Count>8?" …":"")}\n{f.Message}"));
            MessageBox.Show(_owner,$"{result.Summary}\n\n{detail}\n\nAccepted orders will not be accepted again. Use Retry labels only.",
                "Meesho label download status",MessageBoxButton.OK,MessageBoxImage.Warning);
        }
        return result;
    }
    /// <summary>
    /// Fixed sequence: clear any leftover selection, reset the label request, select exactly these
    /// IDs on Ready to Ship, and wait up to 75 seconds for the label control. Then the download is
    /// armed, the label is requested, and the file is awaited for up to two minutes while
    /// labelStatus is watched for terminal states.
    /// </summary>
    private async Task<string> FetchLabelPdf(MeeshoPendingRow[] rows,CancellationToken token)
    {
        var ids=rows.Select(r=>r.LineId).ToArray();
        // A selection left over from an earlier group would otherwise be included in this label
        // request.
        await EnsureCleanSelection(ids,token);
        await Call("resetLabelRequest",null,token);
        await Call("selectTargets",new{ids,tab="ready-to-ship"},token);
        DateTime availableUntil=DateTime.UtcNow.AddSeconds(75);
        while(true)
        {
            var status=await Call("labelStatus",new{ids},token);
            if(status.Status=="Ready")break;
            // NoControl ends the wait at once with code LabelControlMissing and the portal's
            // message.
            if(status.Status=="NoControl")
                throw new MeeshoPortalException("LabelControlMissing",status.Message!);
            if(DateTime.UtcNow>=availableUntil)
                throw new LabelDownloadException(
                    "The Meesho label is not ready to download. Use Retry labels only when it is available.",
                    canSplit:false);
            _progress("Meesho is still preparing the selected labels. Waiting for its download button…");
            await Task.Delay(500,token);
        }
        // Arming happens before the click so a fast download is not missed; the finally block
        // below always disarms it.
        var download=_armDownload();
        try
        {
            try
            {
                await Call("label",new{ids},token);
            }
            catch(MeeshoPortalException ex) when(ex.Code=="LabelNotReady")
            {
                throw new LabelDownloadException("The Meesho label download is unavailable: "+ex.Message,
                    canSplit:false);
            }
            _progress($"Meesho label request sent for {ids.Length} suborder(s). Waiting for the PDF…");
            var deadline=DateTime.UtcNow.AddMinutes(2);
            while(DateTime.UtcNow<deadline)
            {
                token.ThrowIfCancellationRequested();
                // The download task is checked before and after the wait. Task.WhenAny returns
                // normally even when the delay is cancelled, so the token is checked explicitly
                // after it.
                if(download.Task.IsCompleted)return await download.Task;
                await Task.WhenAny(download.Task,Task.Delay(500,token));
                token.ThrowIfCancellationRequested();
                if(download.Task.IsCompleted)return await download.Task;
                // Between download checks, the label status is polled about every 500 ms.
                var current=await Call("labelStatus",new{ids},token);
                if(current.Status=="TemporaryLabelDelay")
                    throw new MeeshoPortalException("TemporaryLabelDelay",
                        "Meesho is processing the labels automatically. No action is needed.");
                if(current.Status=="ProviderError")
                {
                    // canSplit is true only for provider messages matching this pattern. For
                    // example, "AWB failed for some orders" matches, while "Server busy" does not.
                    bool carrierProblem=System.Text.RegularExpressions.Regex.IsMatch(
                        current.Message!,
                        @"courier|awb|some|selected\s+orders|one\s+or\s+more",
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    throw new LabelDownloadException(
                        "Meesho could not generate or download the label: "+current.Message,
                        canSplit:carrierProblem);
                }
            }
            throw new LabelDownloadException(
                "The Meesho label PDF was not received in time. Check label generation, your sign-in session and internet connection. The order is already accepted; do not accept it again.",
                canSplit:false);
        }
        finally{_disarmDownload?.Invoke();}
    }
    private MeeshoPendingRow[]? ChooseReadyToShip(MeeshoReply snapshot,bool newBatch=false)
    {
        // Opens a modal dialog over the owner window; the result is null unless the dialog returns
        // true.
        var dialog=new MeeshoSelectionWindow(
            _account.Name,
            snapshot.Rows,
            snapshot.Total,
            snapshot.Complete,
            download:false,
            newBatch:newBatch){Owner=_owner};
        return dialog.ShowDialog()==true?dialog.SelectedRows:null;
    }
    private MeeshoScope? AskScope(int selected,int? total)
    {
        // autoPrint is taken before the result is checked, so it is updated even on cancel.
        // IncludePending chooses AllPending; otherwise the scope is SelectedOnly.
        var dialog=new AutoOrderProcessDialog("Meesho",selected,total){Owner=_owner};
        bool? accepted=dialog.ShowDialog();
        autoPrint=dialog.AutoPrint;
        return accepted==true?(dialog.IncludePending?MeeshoScope.AllPending:MeeshoScope.SelectedOnly):null;
    }
    /// <summary>
    /// Subscribes before reloading so the completion event is not missed. An unsuccessful
    /// navigation throws InvalidOperationException, and no completion within 45 seconds throws
    /// TimeoutException. The final 1.5-second pause gives the page time to settle before scripts
    /// run.
    /// </summary>
    private async Task ReloadAsync(CancellationToken token)
    {
        var core=_browser.CoreWebView2;
        var loaded=new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        void Complete(object? sender,CoreWebView2NavigationCompletedEventArgs e)=>loaded.TrySetResult(e.IsSuccess);
        core.NavigationCompleted+=Complete;
        try
        {
            core.Reload();
            if(!await loaded.Task.WaitAsync(TimeSpan.FromSeconds(45),token))
                throw new InvalidOperationException("Portal refresh failed. Check the Meesho page and try again.");
        }
        finally{core.NavigationCompleted-=Complete;}
        await Task.Delay(1_500,token);
    }
    /// <summary>
    /// Does nothing when the portal reports zero selected rows. Otherwise it reloads to clear the
    /// selection, reopens Ready to Ship and waits until all given IDs are listed again.
    /// </summary>
    private async Task EnsureCleanSelection(IReadOnlyList<string> ids,CancellationToken token)
    {
        var preflight=await Call("selectionInfo",null,token);
        if(preflight.Selected==0)return;
        _progress("Clearing the previous selection (page refresh) before selecting the next group…");
        await ReloadAsync(token);
        await Call("ready",null,token);
        await WaitReady(ids,token);
    }
    private async Task<MeeshoReply> ReadPendingFirst(CancellationToken token)
    {
        // Directly after a fresh load the SPA may still show a non-Pending tab or stale rows,
        // so retry for up to 45 seconds.
        var deadline=DateTime.UtcNow.AddSeconds(45);
        while(true)
        {
            token.ThrowIfCancellationRequested();
            try{return await Call("pendingFirst",new{chunk=AllChunk},token);}
            catch(MeeshoPortalException ex) when (ex.Code is "WrongTab" or "NoRows" or "PortalLayout" or "ListUpdating")
            {
                // At the deadline, NoRows means Pending is empty and becomes an empty OK reply,
                // which ends RunAllPending; other codes are rethrown.
                if(DateTime.UtcNow>=deadline)
                {
                    if(ex.Code=="NoRows")return new MeeshoReply{Ok=true};
                    throw;
                }
                await Task.Delay(700,token);
            }
        }
    }
    // Suborders per round; large batches are split into chunks. Hard cap guards runaway loops.
    private const int AllChunk=100,MaxAllRounds=200;

    public async Task Run(CancellationToken token)
    {
        // The selected count and total from selectionInfo only feed the scope dialog.
        var entry=await Call("selectionInfo",null,token);
        var chosenScope=AskScope(entry.Selected,entry.Total);
        if(chosenScope is null){_progress("Cancelled. No orders were accepted.");return;}
        // A non-null Accepted in the result reply means an earlier success message is still on
        // screen, so the run stops before anything is accepted.
        var preflight=await Call("result",null,token);
        if(preflight.Accepted is not null)
            throw new InvalidOperationException("Dismiss the earlier acceptance success message before starting a new batch.");
        if(chosenScope==MeeshoScope.AllPending)
            await RunAllPending(token);
        else
            await RunSelected(token);
    }

    /// <summary>
    /// Accepts only rows already selected on the portal. ids drops duplicate Sub-order IDs
    /// ordinally, while preselected still holds every selected row.
    /// </summary>
    private async Task RunSelected(CancellationToken token)
    {
        _progress("Reading all Pending suborders, including rows below the visible table…");
        var snapshot=await Call("snapshot",null,token);scope=snapshot.Scope;SaveSnapshot(snapshot,false);
        if(snapshot.Rows.Count==0) throw new InvalidOperationException("No pending rows were read.");
        _refresh();
        var preselected=snapshot.Rows.Where(r=>r.Selected).ToArray();
        if(preselected.Length==0)
        {
            _progress("Select physically available orders in the Meesho Pending table first, then click Auto Process Order. Nothing was accepted.");
            return;
        }
        string[] ids=preselected.Select(r=>r.LineId).Distinct(StringComparer.Ordinal).ToArray();
        await ProcessBatch(preselected,ids,token);
    }

    private async Task RunAllPending(CancellationToken token)
    {
        // Round loop: accept a chunk, the portal removes the accepted Sub-order IDs, and the
        // next round sees the remainder. Ends when Pending is empty.
        int processed=0;int? lastTotal=null;
        // processed counts distinct IDs accepted so far.
        for(int round=1;round<=MaxAllRounds;round++)
        {
            token.ThrowIfCancellationRequested();
            _progress($"All Pending • round {round}: opening Pending and reading the next {AllChunk} suborders…");
            // Only later rounds switch to Pending explicitly, since the previous round left the
            // portal on Ready to Ship for labels.
            if(round>1)await Call("pendingTab",null,token);
            var next=await ReadPendingFirst(token);
            // Any selection present after the read is cleared by reload, and Pending is read again
            // before choosing rows.
            var selectionBeforeRead=await Call("selectionInfo",null,token);
            if(selectionBeforeRead.Selected>0)
            {
                // A stale selection must not leak into this exact-ID acceptance batch.
                _progress("Clearing the existing selection (page refresh)…");
                await ReloadAsync(token);
                await Call("pendingTab",null,token);
                next=await ReadPendingFirst(token);
            }
            // At most AllChunk rows are taken, even if the portal returned more.
            var group=next.Rows.Take(AllChunk).ToArray();
            if(group.Length==0)
            {
                _progress($"No more Pending suborders. {processed} suborders were accepted and labelled.");return;
            }
            // Each round must lower the Pending count; otherwise stop instead of
            // accepting the same orders forever.
            if(lastTotal.HasValue&&next.Total is int now&&now>=lastTotal.Value)
                throw new InvalidOperationException(
                    $"The Pending count did not go down after the last round ({now}). The remaining orders cannot be accepted automatically. {processed} suborders were processed; check Meesho.");
            lastTotal=next.Total;
            scope=next.Scope;SaveSnapshot(next,false);
            _refresh();
            string[] ids=group.Select(r=>r.LineId).Distinct(StringComparer.Ordinal).ToArray();
            _progress($"All Pending • round {round}: selecting {ids.Length} suborders ({processed} done, {next.Total?.ToString()??"?"} pending).");
            // The same ids are selected here and then passed to openAccept in ProcessBatch.
            await Call("selectTargets",new{ids,tab="pending"},token);
            if(!await ProcessBatch(group,ids,token)) return;   // acceptance confirmation was closed
            processed+=ids.Length;
        }
        _progress($"{processed} suborders processed. Stopped after {MaxAllRounds} rounds; start again to continue.");
    }

    /// <summary>Accepts the already selected rows; returns false at an explicit cancel.</summary>
    private async Task<bool> ProcessBatch(MeeshoPendingRow[] chosen,string[] ids,CancellationToken token)
    {
        // Photos for every chosen SKU are recorded before acceptance, not only missing ones.
        await RememberSelectedPhotos(chosen,token);
        _progress($"Selecting {ids.Length} approved suborders on Meesho.");
        await Call("openAccept",new{ids},token);
        await Task.Delay(300,token);
        // The request is logged before confirmation, so it stays in history even if confirmation
        // fails.
        _store.AddHistory(_account.Id,"Meesho accept requested",ids.Length,string.Join(";",ids));
        _progress("Confirming the selected suborders on Meesho automatically.");
        await Call("confirmAccept",new{ids},token);
        MeeshoReply? recoveredReady=null;
        // The waiter gets three callbacks: a status reader, a page reload with a 30-second limit,
        // and a probe that reports whether every id already appears in Ready to Ship. A successful
        // probe's snapshot is kept in recoveredReady so Ready to Ship is not read again below.
        switch(await MeeshoAcceptanceWaiter.WaitAsync(
            ids.Length,
            async cancellation=>
            {
                var status=await Call("result",null,cancellation);
                return new MeeshoAcceptanceStatus(status.Accepted,status.Status);
            },
            async cancellation=>
            {
                var loaded=new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                void Complete(object? sender,CoreWebView2NavigationCompletedEventArgs e)=>loaded.TrySetResult(e.IsSuccess);
                var core=_browser.CoreWebView2;
                core.NavigationCompleted+=Complete;
                try
                {
                    core.Reload();
                    if(!await loaded.Task.WaitAsync(TimeSpan.FromSeconds(30),cancellation))
                        throw new InvalidOperationException(
                            "Portal refresh failed. Check acceptance status before retrying.");
                }
                finally{core.NavigationCompleted-=Complete;}
            },
            async cancellation=>
            {
                try
                {
                    await Call("ready",null,cancellation);
                    var current=await Call("readySnapshot",new{ids},cancellation);
                    // If any id is missing from Ready to Ship, the probe reports false.
                    if(!ids.All(id=>current.Rows.Any(r=>r.LineId==id)))return false;
                    recoveredReady=current;
                    return true;
                }
                catch(MeeshoPortalException ex) when (ex.Code is "WrongTab" or "NoRows" or "PortalLayout" or "ListUpdating")
                {return false;}
            },
            _progress,
            token))
        {
            case MeeshoAcceptanceOutcome.Cancelled:
                _progress("Acceptance confirmation closed. No further action was taken.");return false;
            // Any outcome other than Accepted or Cancelled throws, so acceptance is never
            // repeated blindly.
            case not MeeshoAcceptanceOutcome.Accepted:
                throw new InvalidOperationException("Acceptance result is uncertain. Check Pending / Ready to Ship manually. Do not repeat acceptance without checking.");
        }
        // Each accepted group gets a new batch id. It goes to MarkAccepted and to SaveSnapshot, so
        // these rows show as a new active batch.
        string batch=Guid.NewGuid().ToString("N");
        _store.MarkAccepted(_account.Id,ids,batch);
        // The chosen rows are stored as Ready to Ship right after confirmation, before the portal
        // lists them.
        _store.ImportOrders(_account.Id,chosen.Select(r=>r.Order("Ready to Ship")));
        _store.AddHistory(_account.Id,"Meesho accepted",ids.Length,string.Join(";",ids));_refresh();
        _progress("Acceptance confirmed. Opening Ready to Ship for exactly those suborders.");
        MeeshoReply readySnapshot;
        if(recoveredReady is not null)
            readySnapshot=recoveredReady;
        else
        {
            await Call("ready",null,token);
            readySnapshot=await WaitReady(ids,token);
        }
        SaveSnapshot(readySnapshot,true,batch);_refresh();
        // Labels are requested for the rows of exactly this batch's IDs, picked from the Ready to
        // Ship snapshot.
        var labelsToDownload=MeeshoBatchSelection.ForAccepted(readySnapshot.Rows,ids);
        var labels=await DownloadRows(readySnapshot,labelsToDownload,token);
        // Printing runs after the label download finishes, and only when auto print was chosen in
        // AskScope.
        if(autoPrint)_autoPrintLabels?.Invoke();
        _store.AddHistory(_account.Id,"Meesho auto label result",labels.Pages,$"Newly accepted {ids.Length}; {labels.Summary}");
        _progress($"{ids.Length} suborders accepted. {labels.Summary}");
        return true;
    }
    /// <summary>
    /// Each page must contain exactly one chosen Sub-order ID. IDs are matched character by
    /// character, allowing whitespace between characters but no letter, digit, underscore or hyphen
    /// on either side. For example, "AB12" matches "AB12" and "AB 12" but not "XAB12" or "AB12-3".
    /// Every chosen ID must appear on some page. Any mismatch throws before the document is added;
    /// a zero-page PDF with chosen rows throws as missing IDs.
    /// </summary>
    private (string Id,int Pages) ImportVerifiedLabels(string file,MeeshoPendingRow[] chosen)
    {
        using var pdf=new PdfEngine(file);var matched=new Dictionary<int,MeeshoPendingRow>();
        foreach(int page in Enumerable.Range(1,pdf.PageCount))
        {
            string text=pdf.Text(page);
            var found=chosen.Where(row=>System.Text.RegularExpressions.Regex.IsMatch(
                text,
                @"(?<![\p{L}\p{N}_-])"+string.Join(@"\s*",row.LineId.Select(c=>System.Text.RegularExpressions.Regex.Escape(c.ToString())))+@"(?![\p{L}\p{N}_-])"
            )).ToArray();
            if(found.Length!=1)throw new InvalidOperationException("A downloaded label could not be uniquely matched by Sub-order ID. The PDF is kept in Downloads for review and was not added to the print source.");
            matched[page]=found[0];
        }
        if(chosen.Any(row=>!matched.Values.Any(r=>r.LineId==row.LineId)))throw new InvalidOperationException("Some selected Sub-order IDs are missing from the downloaded PDF. It is kept in Downloads for review.");
        string document=_store.AddDocument(_account.Id,file,pdf.PageCount,true);
        // Stored label pages of the new document are looked up in matched by page number; matched
        // is keyed from 1 by the page loop above.
        foreach(var page in _store.Labels(_account.Id).Where(p=>p.DocumentId==document))
        {
            var row=matched[page.Page];
            _store.AssignPage(_account.Id,page with{OrderId=row.LineId,Sku=row.Sku,
                Courier=Oms.Application.LabelMetadataDetector.Courier(pdf.Text(page.Page))});
        }
        // Labels are marked downloaded only after every page is assigned, so RetryAcceptedLabels
        // still finds the rows if import fails earlier.
        _store.MarkLabelsDownloaded(_account.Id,chosen.Select(r=>r.LineId));
        return(document,pdf.PageCount);
    }
    private enum MeeshoScope{SelectedOnly,AllPending}
    /// <summary>
    /// Case-insensitive binding lets camelCase reply properties from the script fill MeeshoReply's
    /// properties.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions=new(){PropertyNameCaseInsensitive=true};
}
