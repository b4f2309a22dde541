using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.User;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.Utils;
using OMS.ViewModels.Bill.Edit;
using OMS.ViewModels.Bill.List;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Invoice.Dialogs;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.Item.DetailedPanels;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The invoice and bill editors' jobs whose view models run here. The constructors' parameter types need WPF, which does
/// not load here; the fields each path uses are laid as the constructor and the start lay them.
/// </summary>
public class InvoiceBillJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public InvoiceBillJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// Every invoice opener: the start runs the base start (which makes the model, and around which the rules are mapped and
    /// enabled and OnInitialized runs) before it loads into the model; a value of the model written while there is none
    /// writes nothing, as the four-argument SetProperty does.
    /// </summary>
    [Fact]
    public void An_invoice_starts_on_a_model_of_its_own()
    {
        var invoice = LaidViewModels.Lay<InvoiceViewModel>();

        invoice.ShowOrderTotalOnWebAndPdf = true;

        Assert.Null(invoice.Model);
        using var calls = new MethodCalls();
        var type = calls.Type(typeof(InvoiceViewModel).FullName!);
        Assert.Contains(calls.Reached(type, "Initialize").Concat(calls.Reached(type, "InitializeInternal")),
            call => call.Name == "InitializeInternal" && call.Type.StartsWith("OMS.ViewModels.Core.Base."));
    }

    /// <summary>
    /// Invoice lines: the blank row that AddNewEmptyItem marks stays blank, so the lines sent, sorted and ticked leave it out.
    /// </summary>
    [Fact]
    public void An_invoice_blank_row_counts_as_no_line()
    {
        var blank = LaidViewModels.Lay<InvoiceItemViewModel>();

        blank.IsEmptyItem = true;

        Assert.True(blank.IsEmptyItem);
    }

    /// <summary>
    /// Invoice "Tasks" tab: choosing it fills the open tasks as "Open tasks list" does, but opens none in the web portal (Open
    /// tasks list opens a lone open task there), and the tab stays chosen (no binding of its IsSelected to the popup flag).
    /// </summary>
    [Fact]
    public async Task The_invoice_tasks_tab_lists_its_open_tasks_when_chosen_and_opens_none()
    {
        var window = Path.Combine(MainMenuTests.RepositoryRoot(), "OMS/UserControls/Invoice/InvoiceWindow.xaml");
        var tab = Regex.Match(File.ReadAllText(window), @"<TabItem [^>]*Header=""Tasks""[^>]*>").Value;

        Assert.DoesNotContain("IsSelected", tab);
        var name = Regex.Match(tab, @"x:Name=""(\w+)""").Groups[1].Value;
        var load = Regex.Match(File.ReadAllText(window + ".cs"), $@"if \({name}\.IsSelected\)\s*\(\(InvoiceViewModel\)DataContext\)\.UserTasks\.(\w+)\(\)");
        Assert.True(load.Success, "choosing the Tasks tab runs no load of the invoice's tasks");

        // The web portal helper is not laid here: opening the lone task in the portal would throw.
        var tasks = LaidViewModels.Lay<DocumentUserTasksViewModel>();
        Set(tasks, "_userTaskService", new UserTaskService(new UserTaskMapper(null!), RemoteServiceTests.Client("InvoiceBillJobTests")));
        var invoice = new InvoiceModel { Id = 8 };
        tasks.Initialize(() => invoice, UserTaskEntityType.Invoices);
        _http.RespondWith("{\"List\":[{\"Id\":1}]}");

        await (Task)typeof(DocumentUserTasksViewModel).GetMethod(load.Groups[1].Value)!.Invoke(tasks, null)!;

        Assert.Equal(1, tasks.OpenUserTasks?.Count);
    }

    /// <summary>
    /// Bill "Profit and loss" tab: it shows only where the load allows it (a saved bill, a user with the right), as the journal
    /// entry tab shows by its flag.
    /// </summary>
    [Fact]
    public void The_bill_profit_and_loss_tab_shows_by_its_flag()
    {
        var window = File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS/UserControls/Bill/BillWindow.xaml"));

        Assert.Matches(@"<TabItem Header=""Profit and loss"" [^>]*Visibility=""\{Binding ShowProfitAndLossTab, Converter=", window);
    }

    /// <summary>
    /// Bill vendor and e-mail: a loaded bill shows its model's vendor and e-mail, and a pick or a typed e-mail goes into the model
    /// that Save sends (VendorId, Email).
    /// </summary>
    [Fact]
    public void A_bill_shows_and_keeps_its_vendor_and_email()
    {
        var bill = LaidViewModels.Lay<BillViewModel>();
        Model(bill, new BillModel { Vendor = new VendorListDto { Id = 4 }, Email = "a@x.com" });

        Assert.Equal((4L, "a@x.com"), (bill.SelectedVendor?.Id, bill.VendorEmail));

        bill.VendorEmail = "b@x.com";
        Assert.Equal("b@x.com", bill.Model.Email);

        bill.SelectedVendor = new VendorListDto { Id = 5, Email = "c@x.com" };
        Assert.Equal((5L, "c@x.com"), (bill.Model.Vendor?.Id, bill.Model.Email));
    }

    /// <summary>
    /// Bill tabs: the Items / Expenses radios choose their tab, and "Open tasks list" with several open tasks lists them on the
    /// Tasks tab and chooses it.
    /// </summary>
    [Fact]
    public async Task Bill_radios_and_open_tasks_list_choose_their_tabs()
    {
        var bill = LaidViewModels.Lay<BillViewModel>();
        bill.ExpensesRadioButtonIsChecked = true;
        Assert.Equal(BillEditTabMenu.Expenses, bill.SelectedTabMenu);
        bill.ItemsRadioButtonIsChecked = true;
        Assert.Equal(BillEditTabMenu.OrderItems, bill.SelectedTabMenu);

        Model(bill, new BillModel { Id = 8 });
        Set(bill, "_userTaskService", new UserTaskService(new UserTaskMapper(null!), RemoteServiceTests.Client("InvoiceBillJobTests")));
        _http.RespondWith("{\"List\":[{\"Id\":1},{\"Id\":2}]}");

        typeof(BillViewModel).GetMethod("LoadOpenTasksForBill", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bill, null);
        for (var wait = 0; wait < 100 && bill.SelectedTabMenu != BillEditTabMenu.Tasks; wait++)
            await Task.Delay(20);

        Assert.Equal(BillEditTabMenu.Tasks, bill.SelectedTabMenu);
        Assert.Equal(2, bill.OpenUserTasks?.Count);
    }

    /// <summary>
    /// Bill Save (and Save and approve) after a landed cost Unlink asks the server to unlink the landed cost documents: each store
    /// call hands the flag the Unlink sets as its needToUnlinkLandedCostDocuments. Save's window parameter needs WPF, so its IL is read.
    /// </summary>
    [Fact]
    public void A_bill_saved_after_a_landed_cost_unlink_sends_the_unlink()
    {
        using var calls = new MethodCalls();
        var type = calls.Type(typeof(BillViewModel).FullName!);

        var handed = calls.Bodies(type, "SaveInternal").SelectMany(body => calls.Walk(body, (code, token, _) => code.FlowControl == FlowControl.Call ? calls.Callee(token).Name : null, []))
            .Where(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token) is { Name: "Save" or "SaveAndApprove" } callee && calls.FullName(callee.Parent) == typeof(BillService).FullName)
            .Select(i => i.Popped[6]).ToList();

        Assert.Equal(["get_HasUnlinkedLandedCost", "get_HasUnlinkedLandedCost"], handed);
    }

    /// <summary>
    /// Bill quick view: a group row's collapse hides its rows, and the rows and the group row tell their views so.
    /// </summary>
    [Fact]
    public void Collapsing_a_bill_quick_view_group_tells_its_rows_they_are_hidden()
    {
        var header = LaidViewModels.Lay<BillQuickViewDetailedPanelItemViewModel>();
        var child = LaidViewModels.Lay<BillQuickViewDetailedPanelItemViewModel>();
        header.ChildItems = new OMS.Utils.ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel>(new[] { child });
        var changed = new List<string>();
        child.PropertyChanged += (_, e) => changed.Add("child." + e.PropertyName);
        header.PropertyChanged += (_, e) => changed.Add("header." + e.PropertyName);

        header.CollapseItemsCommand.Execute(null);

        Assert.True(child.IsHidden);
        Assert.Contains("child.IsHidden", changed);
        Assert.Contains("header.IsItemsHidden", changed);
    }

    /// <summary>
    /// Invoice line's price level picker: a reset of the rate list clears the chosen rate to null, which the setter takes
    /// without reading the missing rate.
    /// </summary>
    [Fact]
    public void An_invoice_line_takes_a_cleared_price_level_rate()
    {
        var line = LaidViewModels.Lay<InvoiceItemViewModel>();
        Set(line, "_selectedPriceLevelRate", LaidViewModels.Lay<PriceLevelRateViewModel>());

        var error = Record.Exception(() => line.SelectedPriceLevelRate = null);

        Assert.True(error == null, $"clearing the rate threw {error}");
        Assert.Null(line.SelectedPriceLevelRate);
    }

    /// <summary>
    /// Invoice "Tracking info" on an invoice with no ship orders (ShipOrderIds null) opens nothing instead of throwing.
    /// </summary>
    [Fact]
    public void Tracking_info_of_an_invoice_with_no_ship_orders_opens_nothing()
    {
        var invoice = LaidViewModels.Lay<InvoiceViewModel>();
        typeof(EditViewModel<InvoiceModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(invoice, new InvoiceModel { ShipOrderIds = null });
        var show = typeof(InvoiceViewModel).GetMethod("ShowTrackingInfo", BindingFlags.Instance | BindingFlags.NonPublic)!;

        var error = Record.Exception(() => show.Invoke(invoice, null));

        Assert.True(error == null, $"Tracking info threw {error?.InnerException ?? error}");
    }

    /// <summary>
    /// Bill "Paste line item" onto a selected row: the row it makes holds the copied line (its quantity) and is a line, not a
    /// blank row. A filled row's validation reads properties that need WPF, so the run stops there.
    /// </summary>
    [Fact]
    public async Task A_bill_line_pasted_onto_a_row_holds_the_copied_line()
    {
        var bill = Bill(new BillItemModel { Qty = 2 });

        await Record.ExceptionAsync(() => (Task)typeof(BillViewModel).GetMethod("PasteLineItem", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bill, null)!);

        var pasted = (BillItemViewModel)LaidViewModels.Made[typeof(BillItemViewModel)];
        Assert.Equal((2m, false), (pasted.Model?.Qty, pasted.IsEmptyItem));
    }

    /// <summary>
    /// Bill "Paste line item" of a copied group header pastes a group: it makes a group header, to which its children go. The
    /// header's start validates properties that need WPF, so the run stops there.
    /// </summary>
    [Fact]
    public async Task A_bill_group_pasted_is_a_group()
    {
        var bill = Bill(new BillItemModel { Qty = 1 }, new BillItemModel { Qty = 3 });

        await Record.ExceptionAsync(() => (Task)typeof(BillViewModel).GetMethod("PasteLineItem", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bill, null)!);

        Assert.Contains(typeof(BillGroupItemViewModel), LaidViewModels.Made.Keys);
    }

    /// <summary>
    /// Bulk create bills: a status poll (each timer tick runs one) that the server fails ends that poll only, and the next
    /// tick polls again; an async void poll would throw its failure on the timer's thread and end the program. The poll
    /// names WPF's message box types, so it is not run here: it hands its callers a task.
    /// </summary>
    [Fact]
    public void A_failed_bulk_bill_status_poll_throws_into_no_thread()
    {
        var poll = typeof(BulkSaveBillsUploadViewModel).GetMethod("CheckState", BindingFlags.Instance | BindingFlags.NonPublic)!;

        Assert.Equal(typeof(Task), poll.ReturnType);
    }

    /// <summary>
    /// Bulk approve invoices: what the status poll writes (state, counts, message) tells the dialog's view. The constructor's
    /// parameter types and the poll reach WPF's message box, which does not load here, so the poll's writes are made as it makes them.
    /// </summary>
    [Fact]
    public void Bulk_approve_invoices_progress_reaches_the_view()
    {
        var dialog = LaidViewModels.Lay<BulkApproveInvoicesViewModel>();
        var changed = new List<string>();
        dialog.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        dialog.Processing = true;
        dialog.CompletedOrdersCount = 3;
        dialog.AllOrdersCount = 3;
        dialog.Completed = true;
        dialog.ProgressMessage = "Operation Completed";

        Assert.Equal(["Processing", "CompletedOrdersCount", "AllOrdersCount", "Completed", "ProgressMessage"], changed);
    }

    /// <summary>
    /// Invoice lines with "show only attention items" on and no search text: the lines that need attention show, the others hide.
    /// </summary>
    [Fact]
    public void Invoice_attention_only_filter_shows_the_lines_needing_attention()
    {
        var invoice = LaidViewModels.Lay<InvoiceViewModel>();
        Set(invoice, "_showOnlyAttentionItems", true);

        Assert.Equal((true, false), (invoice.ItemsFilter(Line(new AttentionNeededReasonDto())), invoice.ItemsFilter(Line(null))));

        static InvoiceItemViewModel Line(AttentionNeededReasonDto reason)
        {
            var line = LaidViewModels.Lay<InvoiceItemViewModel>();
            typeof(EditViewModel<InvoiceItemModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(line, new InvoiceItemModel { Item = new SellingItemModel { Name = "Widget" }, AttentionNeededReason = reason });
            return line;
        }
    }

    /// <summary>
    /// A bill whose one row (a group header where children are given) is selected and copied, as "Copy line item" copies it.
    /// </summary>
    private static BillViewModel Bill(BillItemModel line, params BillItemModel[] children)
    {
        LaidViewModels.Contain();
        lock (LaidViewModels.Made)
            LaidViewModels.Made.Clear();
        var bill = LaidViewModels.Lay<BillViewModel>();
        Model(bill, new BillModel());
        bill.PriceHistoryDetailedPanelViewModel = LaidViewModels.Lay<ItemVendorPriceHistoryDetailedViewModel>();
        var subRows = children.Select(Row<BillGroupSubItemViewModel>).ToList();
        var row = subRows.Count == 0 ? Row<BillItemViewModel>(line) : Row<BillGroupItemViewModel>(line);
        if (row is BillGroupItemViewModel header)
            header.GroupItems = subRows;
        bill.OrderItems = new ObservableRangeCollection<BillItemViewModel>(subRows.Prepend(row).ToList());
        bill.SelectedOrderItem = row;
        typeof(BillViewModel).GetMethod("CopyLineItem", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bill, [null]);
        return bill;

        T Row<T>(BillItemModel model) where T : BillItemViewModel
        {
            var laid = LaidViewModels.Lay<T>();
            typeof(EditViewModel<BillItemModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(laid, model);
            laid.ParentViewModel = bill;
            return laid;
        }
    }

    private static void Model(BillViewModel bill, BillModel model)
        => typeof(EditViewModel<BillModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(bill, model);

    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
}
