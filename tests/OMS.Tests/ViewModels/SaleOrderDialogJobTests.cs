using System.Reflection;
using System.Text.RegularExpressions;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.ViewModels.SaleOrder.AllocationManagement;
using OMS.ViewModels.SaleOrder.CreditHold;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Dialogs the sale order opens, followed from their start to what they offer and ask the server for. The constructors'
/// parameter types need WPF, which does not load here; the fields each path uses are laid as the constructor lays them.
/// </summary>
public class SaleOrderDialogJobTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly HttpTest _http = new();

    public SaleOrderDialogJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// Bulk approve and print: "Ship anyway" takes orders off hold only where the first commit's gate lets it (a user with
    /// the hold order role, and only hold orders in the way). The dialog's start and command types need WPF, so the
    /// command's can-execute is read from the IL.
    /// </summary>
    [Fact]
    public void BulkApproveAndPrint_ShipAnywayTakesTheHoldOrderGate()
    {
        using var calls = new MethodCalls();
        var type = calls.Type("OMS.ViewModels.BulkApproveAndPrintDialogViewModel");
        var handlers = calls.Delegates(type, "get_ShipAnywayDialogCommand");

        Assert.Equal(2, handlers.Count);
        Assert.Contains(calls.Reached(type, handlers[1]), call => call.Name == "get_OnlyHoldOrderReason");
    }

    /// <summary>Processing restrictions: the dialog loads the order's restrictions through the first commit's route.</summary>
    [Fact]
    public async Task ProcessingRestrictions_LoadTheOrdersRestrictions()
    {
        var dialog = LaidViewModels.Lay<SaleOrderProcessingRestrictionsViewModel>(new ViewParams { ["Id"] = 12L });
        typeof(BaseViewModel).GetMethod("InitViewParams", Hidden)!.Invoke(dialog, null);
        Set(dialog, "_saleOrderCreditHoldService", new SaleOrderCreditHoldService(RemoteServiceTests.Client("SaleOrderDialogJobTests")));
        _http.RespondWith("{\"Model\":{\"Approvals\":[]}}");

        await Record.ExceptionAsync(() => (Task<bool>)typeof(SaleOrderProcessingRestrictionsViewModel).GetMethod("InitializeInternal", Hidden)!.Invoke(dialog, null)!);

        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/SaleOrderCreditHold/LoadProcessingRestrictions", call.Request.Url.Path);
        Assert.Equal("12", call.Request.Url.QueryParams.FirstOrDefault("saleOrderId")?.ToString());
    }

    /// <summary>
    /// Expense allocation: each row's line picker lists the line the row already has, so an allocation opened again shows
    /// its line and Save keeps it. The picker's list is read through the path the dialog's view binds.
    /// </summary>
    [Fact]
    public void ExpenseAllocation_EachRowsPickerListsItsOwnLine()
    {
        var view = MainMenuTests.SourceFiles(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS"), "saleorderexpenseallocationcontrol.xaml").Single();
        var path = Regex.Match(File.ReadAllText(view), @"<ComboBox ItemsSource=""\{Binding ([\w.]+)\}"" SelectedItem=""\{Binding SelectedItem\}""").Groups[1].Value;
        var lines = new List<SaleOrderItemViewModel> { LaidViewModels.Lay<SaleOrderItemViewModel>(), LaidViewModels.Lay<SaleOrderItemViewModel>() };
        var dialog = LaidViewModels.Lay<SaleOrderExpenseAllocationViewModel>();
        dialog.AllSaleOrderItems = lines;
        var row = LaidViewModels.Lay<SaleOrderExpenseAllocationItemViewModel>();
        row.ParentViewModel = dialog;
        row.SelectedItem = lines[0];
        dialog.Items = new([row]);

        dialog.FilterSaleOrderItems();

        object listed = row;
        foreach (var step in path.Split('.'))
        {
            listed = listed.GetType().GetProperty(step)!.GetValue(listed)!;
        }

        Assert.Contains(row.SelectedItem, ((System.Collections.IEnumerable)listed).Cast<object>());
    }

    /// <summary>
    /// Allocation management: a reservation exactly as large as the row's first inventory record is taken from that record
    /// alone, with no empty reservation on the next record.
    /// </summary>
    [Fact]
    public void Allocation_ReservingExactlyTheFirstRecordTakesThatRecordOnly()
    {
        var row = LaidViewModels.Lay<SaleOrderAllocationManagementInStockItemViewModel>();
        typeof(EditViewModel<SaleOrderAllocationManagementInStockGroupedItemModel>).GetField("_model", Hidden)!.SetValue(row, new SaleOrderAllocationManagementInStockGroupedItemModel { ReservedQty = 5, InventoryInfos = [new(1, 5), new(2, 4)] });
        var line = LaidViewModels.Lay<SaleOrderAllocationManagementItemViewModel>();
        Set(line, "_inStockItems", new OMS.Utils.ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel>([row]));

        var reserved = line.CreateInStockReservationInfo().Select(reservation => $"{reservation.Id}:{reservation.Qty}").ToList();

        Assert.True(reserved.SequenceEqual(["1:5"]), "reserved " + string.Join(", ", reserved));
    }

    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, Hidden)!.SetValue(target, value);
}
