/*
 * Downloads shipping labels from the portal in fixed-size batches and lets the user pick suborders
 * in a filterable WPF grid. It also defines the row model shared by the grid and JSON, and a reply
 * model for portal responses. MeeshoLabelBatchRunner drives caller-supplied fetch, import, publish
 * and failure callbacks over a queue of batches. MeeshoPendingRow objects are bound straight into
 * the selection grid, and their Selected flag is the shared state. The checkbox column, the
 * select-visible buttons, the summary and Submit all read or write that flag.
 */
using System.Net.Http;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.IO;
using Microsoft.Web.WebView2.Core;
using Oms.Application;
using Oms.Domain;
using Window = System.Windows.Window;
using Cursors = System.Windows.Input.Cursors;
using TextBox = System.Windows.Controls.TextBox;
using Orientation = System.Windows.Controls.Orientation;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace Oms.Desktop;
/// <summary>
/// Carries a machine-readable Code next to the message, so callers can branch on a portal error
/// kind such as "LabelNotDownloadable".
/// </summary>
internal sealed class MeeshoPortalException(string code, string message): InvalidOperationException(message)
{internal string Code { get; } = code;}

/// <summary>
/// Stateless runner; every bit of progress state lives in locals of one RunAsync call.
/// </summary>
static class MeeshoLabelBatchRunner
{
    /// <summary>
    /// Processes batches strictly one at a time. A cancellation coming from token is caught by
    /// neither handler and escapes to the caller. Other failures are absorbed into retries, errors
    /// or deferrals.
    /// </summary>
    internal static async Task<MeeshoDownloadResult> RunAsync(int total, int loaded, IReadOnlyList<MeeshoPendingRow> rows,
        Func<MeeshoPendingRow[], CancellationToken, Task<string>> fetch,
        Func<string, MeeshoPendingRow[], (string Batch, int Count)> import,
        Action<IReadOnlyList<string>> publish, Action<MeeshoPendingRow[], string> failed, Action<string> progress,
        CancellationToken token, int batchSize = 50)
    {
        // For example, 120 rows with batchSize 50 give the chunks 50, 50 and 20. A linked list
        // lets a timed-out chunk move to the back in O(1).
        var queue=new LinkedList<MeeshoPendingRow[]>(rows.Chunk(batchSize));
        // batches collects the ids returned by import in completion order. errors holds one entry
        // per suborder that ran out of retries.
        var batches=new List<string>(); var errors=new List<MeeshoLabelFailure>();
        // retryLimit is a run-wide budget, not a per-batch one. timeoutMilliseconds appears only
        // in the error text, as 900000/60000 = 15 minutes.
        const int retryLimit=2; const int timeoutMilliseconds=900000;
        // retrying only ever grows, so it counts retries spent, not retries still waiting. total_
        // never reports fewer than the rows actually passed in.
        int retrying=0,deferred=0,pages=0; var total_=Math.Max(total,rows.Count);
        // The head node is removed only after its outcome is settled, so a requeued batch is seen
        // again once everything ahead of it is done.
        while(queue.First is {} node)
        { var ids=node.Value; try{var url=await fetch(ids, token); var (batch,count)=import(url,ids); batches.Add(batch); pages+=count; publish([batch]);

            // loaded started at the caller's already-loaded count, so progress continues from
            // earlier work, for example "60 / 120 labels loaded".
            loaded+=ids.Length; progress($"{loaded} / {total_} labels loaded"); queue.RemoveFirst();}
        catch (OperationCanceledException) when(!token.IsCancellationRequested)
        { queue.RemoveFirst();
            // This is an OperationCanceledException while token is still live, which is treated as
            // a timeout inside fetch.
            if(retrying<retryLimit)
            {
                // The batch goes to the back of the queue, so other batches get a turn before it
                // is tried again.
                queue.AddLast(ids);
                retrying++;
            }
            else
            {
                // Once the budget is spent, every suborder in the batch gets its own failure entry
                // and still counts as loaded, so the progress total can complete.
                foreach(var id in ids)
                    errors.Add(new([id.LineId],$"Timed out after {timeoutMilliseconds/60000} minutes; {retryLimit} retries"));
                // Timed-out rows advance loaded, while deferred rows never do.
                loaded+=ids.Length;
            }
            progress($"{loaded} / {total_} labels loaded"+Progress(deferred,retrying));
        }
        catch (Exception e) when(e is not OperationCanceledException)
        { queue.RemoveFirst();
            // A multi-label batch rejected as not downloadable is reported as deferred with an
            // explanatory note. A single-label batch, or any other error, passes its own message
            // through.
            var reason=e is MeeshoPortalException p&&p.Code=="LabelNotDownloadable"&&ids.Length>1
                ?"Deferred; Meesho's mixed-label bulk PDF was unavailable, so each label is downloaded separately."
                :e.Message;
            // Deferred rows go to the failed callback and are not added to errors, so the final
            // success count subtracts them separately.
            failed(ids,reason); deferred+=ids.Length;progress($"{loaded} / {total_} labels loaded"+Progress(deferred,retrying));}
        }
        // The success count is rows minus timed-out rows minus deferred rows. With 120 rows, 50
        // timed out and 20 deferred, that gives 50.
        return new(total_,loaded,rows.Count,pages,batches,rows.Count-errors.Count-deferred,errors);
        // Builds the suffix appended to progress text, for example " | 2 retries queued | 20
        // deferred for next run", or "" when both counters are zero.
        static string Progress(int deferred, int retrying)
        {
            var notes=new List<string>();
            if(retrying>0)notes.Add($"{retrying} retries queued");
            if(deferred>0)notes.Add($"{deferred} deferred for next run");
            return notes.Count==0?"":" | "+string.Join(" | ", notes);
        }
    }
}

public sealed partial class MeeshoSelectionWindow:Window
{
    /// <summary>
    /// When checked, IncludeEarlierReadyLabels reports true. An indeterminate or unchecked box
    /// reads as false.
    /// </summary>
    readonly System.Windows.Controls.CheckBox earlierLabels;
    public bool IncludeEarlierReadyLabels=>earlierLabels.IsChecked==true;
    /// <summary>
    /// When pending is true, Submit also requires the physical-stock checkbox to be ticked.
    /// </summary>
    readonly IReadOnlyList<MeeshoPendingRow> rows; readonly bool pending; readonly System.Windows.Controls.DataGrid grid;
    readonly System.Windows.Controls.ComboBox sku,sort,sla,scope,printRecord;
    readonly System.Windows.Controls.TextBox search; readonly System.Windows.Controls.DatePicker from,to;
    readonly System.Windows.Controls.CheckBox selectedOnly,physical; readonly System.Windows.Controls.TextBlock summary;
    /// <summary>
    /// This flag is false after Apply rejects the filter options, and it blocks Submit until a
    /// later Apply succeeds.
    /// </summary>
    bool filtersValid;
    /// <summary>
    /// Starts empty and is filled only by Submit, with distinct selected rows, before the dialog
    /// closes with true.
    /// </summary>
    public MeeshoPendingRow[] SelectedRows{get;private set;}=[];

    /// <summary>
    /// Fixes the control at the given width and 28 high, and stacks it under a small grey caption
    /// inside parent.
    /// </summary>
    static void AddField(System.Windows.Controls.Panel parent,string label,System.Windows.FrameworkElement control,double width)
    { control.Width=width; control.Height=28; control.Margin=new(0,2,0,0); var panel=new System.Windows.Controls.StackPanel{Margin=new(0,0,7,3)};
        panel.Children.Add(new System.Windows.Controls.TextBlock{Text=label,FontSize=11,Foreground=System.Windows.Media.Brushes.DimGray}); panel.Children.Add(control); parent.Children.Add(panel); }
    static System.Windows.Controls.Button AddButton(System.Windows.Controls.Panel parent,string label,Action click,bool enabled=true)
    { var b=new System.Windows.Controls.Button{Content=label,Padding=new(10,6,10,6),Margin=new(0,0,7,0),IsEnabled=enabled};
      b.Click+=(_,_)=>click(); parent.Children.Add(b); return b; }
    /// <summary>
    /// Resets sort, SLA, SKU, search, both dates and the selected-only flag, then refilters. The
    /// scope and print-record choices are kept.
    /// </summary>
    void ResetFilters(){sort.SelectedIndex=sla.SelectedIndex=sku.SelectedIndex=0;search.Clear();from.SelectedDate=to.SelectedDate=null;selectedOnly.IsChecked=false;Apply();}
    /// <summary>
    /// SKU index 0 means no SKU filter and is sent as an empty string. Null selections fall back to
    /// the default labels shown here.
    /// </summary>
    MeeshoBrowseOptions Options()=>new(sku.SelectedIndex>0?sku.SelectedItem?.ToString()??"":"",search.Text.Trim(),sort.SelectedItem?.ToString()??"Portal order",sla.SelectedItem?.ToString()??"All SLA",
        from.SelectedDate is {} f?DateOnly.FromDateTime(f):null,to.SelectedDate is {} t?DateOnly.FromDateTime(t):null,scope.SelectedItem?.ToString()??"All Ready",printRecord.SelectedItem?.ToString()??"All print records",selectedOnly.IsChecked==true);
    void Apply()
    {
        // Filtering is evaluated against today's date. If MeeshoBrowse.Apply throws
        // ArgumentException, the grid keeps its previous items and the summary shows the message.
        try { grid.ItemsSource=MeeshoBrowse.Apply(rows,Options(),DateOnly.FromDateTime(DateTime.Today)); filtersValid=true; UpdateSummary(); }
        catch(ArgumentException e) { filtersValid=false; summary.Text=e.Message; }
    }
    /// <summary>
    /// Changes only the rows that pass the current filters. Rows hidden by filters keep their
    /// Selected value.
    /// </summary>
    void SetVisible(bool selected){foreach(var r in grid.Items.Cast<MeeshoPendingRow>()) r.Selected=selected; SelectionChanged();}
    /// <summary>
    /// Any selection change clears the physical-stock confirmation, so it has to be ticked again
    /// for the final set. With selected-only on, the filter is reapplied because the visible set
    /// depends on selection.
    /// </summary>
    void SelectionChanged(){if(pending)physical.IsChecked=false;grid.Items.Refresh();if(selectedOnly.IsChecked==true)Apply();else UpdateSummary();}
    /// <summary>
    /// total counts across all rows, and shown counts only the filtered rows.
    /// </summary>
    void UpdateSummary(){int total=rows.Count(r=>r.Selected), shown=grid.Items.Cast<MeeshoPendingRow>().Count(r=>r.Selected);
        // For example, 10 selected with 7 visible appends " (3 selected outside current filters)".
        summary.Text=$"{grid.Items.Count} shown / {rows.Count} suborders | {total} selected"+(total>shown?$" ({total-shown} selected outside current filters)":"");}
    void Submit()
    {
        if(!filtersValid){MessageBox.Show(this,"Correct the SLA date range before continuing.");return;}
        // Commits the cell edit, then the row edit, so a checkbox still being edited reaches
        // Selected before the rows are read.
        grid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Cell,true);grid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Row,true);
        // Rows sharing a LineId under ordinal comparison collapse to the first one in rows order.
        SelectedRows=rows.Where(r=>r.Selected).DistinctBy(r=>r.LineId,StringComparer.Ordinal).ToArray();
        if(SelectedRows.Length==0){MessageBox.Show(this,"Select at least one suborder.");return;}
        // The checks run in order: valid filters, then a non-empty selection, then the stock
        // confirmation. The first one that fails shows its message and leaves the dialog open.
        if(pending&&physical.IsChecked!=true){MessageBox.Show(this,"Confirm physical stock for every selected Sub-order ID.");return;}
        DialogResult=true;
    }
    /// <summary>
    /// Adds a read-only, wrapping, vertically centred text column whose tooltip is bound to the
    /// same property, so truncated text can still be read.
    /// </summary>
    static void AddText(System.Windows.Controls.DataGrid grid,string header,string property,System.Windows.Controls.DataGridLength width)
    {
        var style=new Style(typeof(System.Windows.Controls.TextBlock));style.Setters.Add(new Setter(System.Windows.Controls.TextBlock.TextWrappingProperty,TextWrapping.Wrap));style.Setters.Add(new Setter(VerticalAlignmentProperty,VerticalAlignment.Center));
        style.Setters.Add(new Setter(MarginProperty,new Thickness(3,0,3,0)));style.Setters.Add(new Setter(ToolTipProperty,new System.Windows.Data.Binding(property)));
        grid.Columns.Add(new System.Windows.Controls.DataGridTextColumn{Header=header,Binding=new System.Windows.Data.Binding(property),IsReadOnly=true,Width=width,ElementStyle=style});
    }
    /// <summary>
    /// The photo cell is a flat button holding a 64×64 image with a hint text over it, and it is
    /// followed by the fixed-order text columns.
    /// </summary>
    static void AddColumns(System.Windows.Controls.DataGrid grid)
    {
        var template=new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
        template.SetValue(System.Windows.Controls.Control.PaddingProperty,new Thickness(1));template.SetValue(System.Windows.Controls.Control.BorderThicknessProperty,new Thickness(0));
        template.SetValue(System.Windows.Controls.Control.BackgroundProperty,System.Windows.Media.Brushes.Transparent);
        var panel=new FrameworkElementFactory(typeof(System.Windows.Controls.Grid));
        var image=new FrameworkElementFactory(typeof(System.Windows.Controls.Image));image.SetBinding(System.Windows.Controls.Image.SourceProperty,new System.Windows.Data.Binding("ProductImage"));image.SetValue(WidthProperty,64d);image.SetValue(HeightProperty,64d);image.SetValue(System.Windows.Controls.Image.StretchProperty,Stretch.UniformToFill);panel.AppendChild(image);
        var hint=new FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));hint.SetBinding(System.Windows.Controls.TextBlock.TextProperty,new System.Windows.Data.Binding("ImageHint"));hint.SetValue(System.Windows.Controls.TextBlock.TextWrappingProperty,TextWrapping.Wrap);hint.SetValue(System.Windows.Controls.TextBlock.FontSizeProperty,10.0);panel.AppendChild(hint);template.AppendChild(panel);
        // The preview opens only when the row's ProductImagePath names an existing file. Otherwise
        // the click does nothing.
        template.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent,new RoutedEventHandler((sender,_)=>{if(sender is System.Windows.Controls.Button button&&button.DataContext is MeeshoPendingRow row&&File.Exists(row.ProductImagePath))new ProductImagePreviewWindow(row.ProductImagePath,row.Sku){Owner=Window.GetWindow(grid)}.ShowDialog();}));
        grid.Columns.Add(new System.Windows.Controls.DataGridTemplateColumn{Header="Photo",Width=76.0,CellTemplate=new DataTemplate{VisualTree=template}});
        // Only Product uses star width, with a 165 minimum, so it takes the space left over after
        // the fixed-width columns.
        AddText(grid,"SKU","Sku",62.5);AddText(grid,"Sub-order ID","LineId",210.0);AddText(grid,"Product","ProductName",new System.Windows.Controls.DataGridLength(1,System.Windows.Controls.DataGridLengthUnitType.Star));grid.Columns[^1].MinWidth=165;AddText(grid,"Size","DisplaySize",75.0);AddText(grid,"Qty","Quantity",42.0);AddText(grid,"Dispatch / SLA","DisplaySla",155.0);
        AddText(grid,"Order / First seen","DateText",165.0);AddText(grid,"Acceptance","AcceptanceText",110.0);AddText(grid,"Print record","PrintText",165.0);
    }
}
/// <summary>
/// Properties without JsonIgnore are the ones that take part in JSON. The ignored ones are local
/// state and values derived for display.
/// </summary>
public sealed class MeeshoPendingRow
{
    public string OrderId { get; set; }=""; public string LineId { get; set; }=""; public string Sku { get; set; }=""; public string ProductName { get; set; }=""; public string ImageUrl { get; set; }="";
    public string Size { get; set; }=""; public int Quantity { get; set; } public string DispatchText { get; set; }=""; public string SlaStatus { get; set; }=""; public string OrderPlacedRaw { get; set; }="";
    public bool Selected { get; set; }
    /// <summary>
    /// This is stored OMS state for the suborder. Many display properties fall back to it when the
    /// portal field is blank or cannot be parsed.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public SuborderState? State { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public string ActiveBatchId { get; set; }="";
    [System.Text.Json.Serialization.JsonIgnore] public bool ActiveBatchIsNew { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public DateTimeOffset ObservedAt { get; set; }=DateTimeOffset.UtcNow;
    [System.Text.Json.Serialization.JsonIgnore] public int PortalPosition { get; set; }
    public bool LabelNotDownloaded { get; set; }
    /// <summary>
    /// The dispatch text is parsed relative to today, and the stored dispatch date is used when
    /// parsing gives null.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public DateOnly? DueDate=>MeeshoBrowse.ParseDispatchDate(DispatchText,DateOnly.FromDateTime(DateTime.Today))??State?.DispatchDate;
    [System.Text.Json.Serialization.JsonIgnore] public DateTimeOffset? PlacedAt=>MeeshoBrowse.ParseOrderDate(OrderPlacedRaw)??State?.OrderPlacedAt;
    /// <summary>
    /// The fallback order is order placement, then first seen in stored state, then the time this
    /// object was created.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public DateTimeOffset SortTime=>PlacedAt??State?.FirstSeenAt??ObservedAt;
    [System.Text.Json.Serialization.JsonIgnore] public string DisplaySize=>!string.IsNullOrWhiteSpace(Size)?Size:State?.Size??"";
    [System.Text.Json.Serialization.JsonIgnore] public string DisplaySla=>!string.IsNullOrWhiteSpace(DispatchText)?DispatchText:State?.DispatchText??"";
    [System.Text.Json.Serialization.JsonIgnore] public string EffectiveSlaStatus=>!string.IsNullOrWhiteSpace(SlaStatus)?SlaStatus:State?.SlaStatus??"";
    /// <summary>
    /// An empty ActiveBatchId never matches, even if the stored accepted batch id is also empty.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public bool IsCurrentBatch=>ActiveBatchId.Length>0&&State?.AcceptedBatchId==ActiveBatchId;
    /// <summary>
    /// Outside the current batch, the text reads "Accepted earlier" if accepted, "Existing Ready"
    /// if only seen ready, and otherwise "Pending". Inside it, the text depends on
    /// ActiveBatchIsNew.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public string AcceptanceText=>!IsCurrentBatch?State?.AcceptedAt is null?State?.ReadyObservedAt is null?"Pending":"Existing Ready":"Accepted earlier":ActiveBatchIsNew?"New batch":"Latest OMS batch";
    /// <summary>
    /// The most advanced record wins. Print submissions are checked first, then PDF export, then
    /// label download.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] public string PrintText=>State?.PrintSubmissions>0?$"Print submitted ×{State.PrintSubmissions}":State?.PdfExportedAt is {}?"PDF exported":State?.LabelDownloadedAt is {}?"Label downloaded":"No OMS print record";
    [System.Text.Json.Serialization.JsonIgnore] public string DateText=>$"{(PlacedAt is null?"First seen":"Order")} {SortTime.ToLocalTime():dd MMM yyyy HH:mm}";
    [System.Text.Json.Serialization.JsonIgnore] public System.Windows.Media.Imaging.BitmapImage? ProductImage{get;set;}
    [System.Text.Json.Serialization.JsonIgnore] public string ProductImagePath { get; set; }="";
    [System.Text.Json.Serialization.JsonIgnore] public string ImageHint=>ProductImage is null?"Photo unavailable":"";
    /// <summary>
    /// The placement time is written in round-trip "O" format, or as "" when it is unknown.
    /// </summary>
    public OrderLine Order(string status)=>new("",OrderId,LineId,Sku,Quantity,"",status,"New",PlacedAt?.ToString("O")??"");
    public MarketplaceOrderSnapshot Snapshot()=>new(LineId,OrderId,Sku,Size,DispatchText,SlaStatus,DueDate,PlacedAt);
}
/// <summary>
/// Holds a portal reply: success flag, error details, optional counts, returned rows and an image
/// as base64 text.
/// </summary>
sealed class MeeshoReply
{
    /// <summary>
    /// Total and Accepted are nullable, so a missing count can be told apart from zero.
    /// </summary>
    public bool Ok{get;set;} public string Error{get;set;}=""; public string Code{get;set;}=""; public string Status{get;set;}=""; public string Message{get;set;}=""; public int? Total{get;set;} public int? Accepted{get;set;}
    public string Scope{get;set;}=""; public bool Found{get;set;} public List<MeeshoPendingRow> Rows{get;set;}=[]; public int Selected{get;set;} public bool Complete{get;set;} public string ImageBase64{get;set;}="";
}
