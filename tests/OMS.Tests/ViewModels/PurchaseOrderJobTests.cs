using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Managers.Settings;
using OMS.Models.Shared.Settings;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Providers.Cache;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.Settings.FormBuilder;
using OMS.ViewModels.PurchaseOrder.Edit.Dialogs;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.Core.ColumnPicker;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Jobs of the purchase order screens, run to their server call.
/// </summary>
public class PurchaseOrderJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public PurchaseOrderJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task Create_po_draft_from_requests_of_a_customer_makes_one_draft_not_one_per_customer()
    {
        _http.RespondWith("{\"List\":[]}");
        var client = RemoteServiceTests.Client("PurchaseOrderJobTests");
        // The constructor's parameter types need WPF, which does not load here; the fields Create uses are laid as the
        // constructor lays them, with the request list's "Create PO draft" input (its first source's customer filled in).
        var panel = LaidViewModels.Lay<PurchaseOrderActionsManagerPanelViewModel>(new ViewParams
        {
            [PurchaseOrderActionsManagerPanelViewModel.CreateInputModelKey] = new PurchaseOrderActionManagerInputModel { PoRequestIds = [3, 4], CustomerId = 17, TruckTypeId = 2 }
        });
        typeof(PurchaseOrderActionsManagerPanelViewModel).GetField("_purchaseOrderService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new PurchaseOrderService(new PurchaseOrderMapper(null!), null!, client, null!, null!, null!));

        await panel.Create();

        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/CreatePoDraftFromRequests", call.Request.Url.Path);
        var body = JObject.Parse(call.RequestBody);
        Assert.Equal(new long[] { 3, 4 }, body["Ids"]!.Select(x => (long)x));
        Assert.False((bool)body["GroupByCustomer"]!);
    }

    [Fact]
    public void An_expense_amount_typed_alone_works_out_its_percent_of_the_order_total()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields the setter uses are laid as the
        // constructor lays them, with the order total the expense's calculator hands in.
        var dialog = LaidViewModels.Lay<PurchaseOrderExpenseAmountViewModel>();
        dialog.OriginalAmount = 250;

        dialog.Amount = 30;

        Assert.Equal(12m, dialog.Percent);
    }

    [Fact]
    public void An_expense_percent_picked_in_the_dialog_works_out_its_amount_of_the_order_total()
    {
        // Laid as above; the dialog's percent buttons hand their percent as text.
        var dialog = LaidViewModels.Lay<PurchaseOrderExpenseAmountViewModel>();
        dialog.OriginalAmount = 250;

        dialog.ApplyPercentCommand.Execute("12");

        Assert.True(dialog.Amount == 30m, $"12% of 250 gave the amount {dialog.Amount}");
    }

    [Fact]
    public void Ticking_one_incoming_po_row_recounts_the_dialogs_n_of_m_selected_and_its_search()
    {
        // The dialog's start lays the rows, hooks each one's CheckedChanged to its counters and lays a WPF collection view over
        // them, which does not load here: its IL is read for the hook, and the rows are laid and hooked as it lays them.
        using (var calls = new MethodCalls())
        {
            var reached = calls.Reached(calls.Type("OMS.ViewModels.CrmInventoryOverview.Dialogs.IncludeIncomingPosDialogViewModel"), "InitViewParamsInternal");
            Assert.Contains(("OMS.ViewModels.CrmInventoryOverview.Dialogs.IncomingPoOptionRowViewModel", "set_CheckedChanged"), reached);
            Assert.Contains(("OMS.ViewModels.CrmInventoryOverview.Dialogs.IncludeIncomingPosDialogViewModel", "RaiseSelectionCounts"), reached);
        }

        var (dialog, type) = (LaidViewModels.Lay<IncludeIncomingPosDialogViewModel>(), typeof(IncludeIncomingPosDialogViewModel));
        var rows = new ObservableCollection<IncomingPoOptionRowViewModel> { new(new IncomingPoOptionDto { PoId = 5, PoNumber = "PO-5" }), new(new IncomingPoOptionDto { PoId = 6, PoNumber = "PO-6" }) };
        type.GetField("_options", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, rows);
        foreach (var row in rows)
            row.CheckedChanged = type.GetMethod("RaiseSelectionCounts", BindingFlags.Instance | BindingFlags.NonPublic)!.CreateDelegate<Action>(dialog);
        var raised = new List<string>();
        dialog.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        rows[0].IsChecked = true;
        Assert.Contains(nameof(dialog.SelectedCountText), raised);
        Assert.Contains("count 1 2 ", dialog.SelectedCountText);

        // The search box's setter refreshes the WPF view over the rows, which does not load here: its text is laid as it stores it.
        type.GetField("_poSearchText", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, "po-6");
        Assert.EndsWith("matching 1", dialog.SelectAllText);

        dialog.SelectAllCommand.Execute();
        Assert.Equal([5L, 6L], rows.Where(row => row.IsChecked).Select(row => row.PoId));
        Assert.Contains("count 2 2 ", dialog.SelectedCountText);
    }

    [Fact]
    public async Task A_saved_order_opened_with_its_id_loads_that_order()
    {
        // Every opener hands the order's id under "InputParameter", which the editor reads into PurchaseOrderId; its start
        // then runs InitBySingleOrder on the blank model. The fields the command and the manager use are laid as their
        // constructors lay them (the form builder's settings as loaded).
        var order = LaidViewModels.Lay<PurchaseOrderViewModel>(new ViewParams { ["InputParameter"] = 5L });
        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(order, null);
        typeof(EditViewModel<PurchaseOrderModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(order, new PurchaseOrderModel());
        Set(order, "<ParentViewModel>k__BackingField", new PurchaseOrderViewModel.PurchaseOrderEditorHost());
        var command = (InitBySinglePurchaseOrderCommand)RuntimeHelpers.GetUninitializedObject(typeof(InitBySinglePurchaseOrderCommand));
        typeof(BaseInitPurchaseOrderCommand).GetField("<PurchaseOrderService>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(command, new PurchaseOrderService(new PurchaseOrderMapper(null!), null!, RemoteServiceTests.Client("PurchaseOrderJobTests"), null!, null!, null!));
        Set(command, "_securityManager", RuntimeHelpers.GetUninitializedObject(typeof(SecurityManager)));
        var settings = new MemoryCacheProvider<CompanySettingsDto>();
        settings.Set("company_settings", new CompanySettingsDto());
        Set(command, "_companySettingsProvider", new CompanySettingsProvider(null!, settings, null!, null!, null!));
        Set(command, "_formBuilderSettingsManager", new FormBuilderSettingsManager { FormBuilderSettingsViewModel = LaidViewModels.Lay<FormBuilderSettingsViewModel>() });
        var manager = (PurchaseOrderInitManager)RuntimeHelpers.GetUninitializedObject(typeof(PurchaseOrderInitManager));
        Set(manager, "_initBySinglePurchaseOrderCommand", command);
        typeof(PurchaseOrderInitManager).BaseType!.GetMethod("SetViewModel", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(manager, [order]);
        _http.RespondWith("{}");

        await Record.ExceptionAsync(manager.InitBySingleOrder);

        var call = Assert.Single(_http.CallLog, c => c.Request.Url.Path.EndsWith("/PurchaseOrder/Get"));
        Assert.Equal("5", call.Request.Url.QueryParams.FirstOrDefault("id")?.ToString());
    }

    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);

    [Fact]
    public async Task A_search_of_the_tab_shown_keeps_the_ticked_statuses()
    {
        // The list's start builds the statuses of its tab (InitStatuses); its constructor needs WPF.
        var list = LaidViewModels.Lay<PurchaseOrderListViewModel>();
        list.ColumnSelector = LaidViewModels.Lay<ColumnSelectorViewModel>();
        list.SelectedTab = PurchaseOrderListTab.Open;
        typeof(PurchaseOrderListViewModel).GetMethod("InitStatuses", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(list, null);
        list.AvailableStatuses[0].Selected = true;

        // The top Search, Enter and a "purchase order changed" message refresh the orders of the tab shown; the refresh then
        // redraws the column picker, which needs WPF.
        var error = await Record.ExceptionAsync(() => list.RefreshData(PurchaseOrderListTab.Open));

        Assert.True(error is null or FileNotFoundException, error?.ToString());
        Assert.True(list.AvailableStatuses[0].Selected);
    }
}
