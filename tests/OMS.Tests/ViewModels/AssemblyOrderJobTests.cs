using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.InventoryLocation;
using MireDex.Client.Utils;
using OMS.Domain.Models.ActionsManager.AssemblyOrder;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Helpers;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Weak;
using OMS.Tests.Remote;
using OMS.Utils;
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.AssemblyOrder.Edit.ActionsManager;
using OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment;
using OMS.ViewModels.Core.Base;
using Xunit;

using OMS.Tests.Views;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The assembly order editor's lines: loaded rows and their actions, unsaved rows, the allocation dialog's adjustment,
/// Receive and the notes of a new order.
/// </summary>
public class AssemblyOrderJobTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly HttpTest _http = new();

    static AssemblyOrderJobTests()
    {
        // The editor and the allocation dialog resolve their rows from the program's container, which the program builds
        // from its modules; here it lays them.
        LaidViewModels.Contain();
    }

    public AssemblyOrderJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// "Delete order item" on a loaded line hands the actions panel the line's id (its Save reads it, and the result
    /// handler finds the row by it).
    /// </summary>
    [Fact]
    public void Delete_of_a_loaded_line_hands_the_actions_panel_its_id()
    {
        // The editor lays each loaded row through the row's Initialize, which loads WPF here, so the row builder's IL is read.
        using var calls = new MethodCalls();
        Assert.Contains(("OMS.ViewModels.Core.Base.EditViewModel", "set_Id"), calls.Reached(calls.Type("OMS.ViewModels.AssemblyOrder.Edit.AssemblyOrderViewModel"), "InitOrderItem"));
    }

    /// <summary>
    /// "Delete order item" on a line not yet saved takes it off the grid at once and sends nothing to the delete panel: no
    /// stored line holds it.
    /// </summary>
    [Fact]
    public void Delete_of_an_unsaved_line_takes_it_off_the_grid()
    {
        var order = Order();
        var saved = Row(41, 7);
        var added = Row(null, 9);
        order.OrderItems = new GridRows(new List<AssemblyOrderItemViewModel> { saved, added });
        order.SelectedOrderItem = added;

        order.DeleteOrderItemCommand.Execute(null);

        Assert.Equal(new[] { saved }, order.OrderItems);
        Assert.False(order.AssemblyOrderActionsManagerPanelViewModel.IsVisiblePanel);
    }

    /// <summary>The grid's rows, which tell no grid of a change (the collection tells it through WPF, which does not load here).</summary>
    private class GridRows(List<AssemblyOrderItemViewModel> rows) : ObservableRangeCollection<AssemblyOrderItemViewModel>(rows)
    {
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// The allocation dialog's rows carry their line's item, which "Create adjustment" sends as the adjusted item.
    /// </summary>
    [Fact]
    public void Allocation_dialog_rows_carry_their_lines_item_for_the_adjustment()
    {
        // The dialog lays its rows through their Initialize, which loads WPF here, so its start's IL is read.
        using var calls = new MethodCalls();
        Assert.Contains(("OMS.Domain.Models.AssemblyOrder.AssemblyOrderItemAllocationModel", "set_ItemId"),
            calls.Reached(calls.Type("OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment.AssemblyOrderAllocationManagmentViewModel"), "InitializeInternal"));
    }

    /// <summary>
    /// After "Create adjustment" the editor reloads the order (LoadModelAsync) and keeps the rows the allocation dialog holds,
    /// each with its reloaded line, so the dialog's Save writes its choices onto the rows in the grid.
    /// </summary>
    [Fact]
    public async Task The_reload_after_an_adjustment_keeps_the_rows_the_allocation_dialog_holds()
    {
        var order = Order();
        var row = Row(41, 7);
        order.OrderItems = new ObservableRangeCollection<AssemblyOrderItemViewModel>(new List<AssemblyOrderItemViewModel> { row });
        _http.RespondWith("{\"Model\":{\"Id\":5,\"Status\":2,\"AssemblyOrderItems\":[{\"Id\":41,\"Ordered\":3,\"AvailableQty\":2}]}}");

        await order.LoadModelAsync();

        Assert.Same(row, Assert.Single(order.OrderItems));
        Assert.Equal(2m, row.Model.AvailableQty);
    }

    /// <summary>
    /// A received order loads with Receive off (the first commit's statuses: Received, Closed and Void end it).
    /// </summary>
    [Fact]
    public async Task A_received_order_cannot_be_received_again()
    {
        var order = Order();
        _http.RespondWith("{\"Model\":{\"Id\":5,\"Status\":6,\"AssemblyOrderItems\":[]}}");

        await Refresh(order);

        Assert.False(order.CanReceive);
    }

    /// <summary>
    /// A new order starts with an empty notes list, so the notes dialog and the note control add to it before the first save.
    /// </summary>
    [Fact]
    public void A_new_order_starts_with_an_empty_notes_list()
    {
        var order = Order();

        typeof(EditViewModel<AssemblyOrderModel>).GetMethod("InitModel", Hidden, Type.EmptyTypes)!.Invoke(order, null);

        Assert.Empty(order.Notes);
    }

    /// <summary>
    /// Scrolling the allocation row's location picker asks the server for the page scrolled to, not the first page again.
    /// </summary>
    [Fact]
    public async Task Allocation_row_location_lookup_asks_the_server_for_the_page_scrolled_to()
    {
        _http.RespondWith("{\"List\":[]}");
        var row = LaidViewModels.Lay<AssemblyOrderAllocationManagmentItemViewModel>(new ViewParams());
        Set(row, "_inventoryLocationService", new InventoryLocationService(RemoteServiceTests.Client("AssemblyOrderJobTests")));
        row.ParentViewModel = LaidViewModels.Lay<AssemblyOrderAllocationManagmentViewModel>(new ViewParams());
        Set(row.ParentViewModel, "_inputModel", new AssemblyOrderAllocationManagerInputModel { WarehouseId = 3 });
        row.Locations = new ObservableRangeCollection<InventoryLocationDto>();

        await row.SearchLocationsCommand.ExecuteAsync(new SearchFilterModel { Search = "A", Skip = 20, Take = 20 });

        var body = JObject.Parse(Assert.Single(_http.CallLog).RequestBody);
        Assert.True((int?)body["Skip"] == 20 && (int?)body["Take"] == 20, $"the second page was asked as {body}");
    }

    private static AssemblyOrderViewModel Order()
    {
        var order = LaidViewModels.Lay<AssemblyOrderViewModel>(new ViewParams());
        order.Id = 5;
        Set(order, "_assemblyOrderService", new AssemblyOrderService(new AssemblyOrderMapper(new RecentTransactionMapper(), new OrderNoteMapper()), RemoteServiceTests.Client("AssemblyOrderJobTests"), new RecentTransactionMapper(), new OrderNoteMapper()));
        Set(order, "UpdateOrderItemRowNumberHelper", new UpdateOrderItemRowNumberHelper());
        Set(order, "ModelLoaded", new FastSmartWeakEvent<EventHandler<EventArgs>>());
        var panel = LaidViewModels.Lay<AssemblyOrderActionsManagerPanelViewModel>(new ViewParams());
        Set(panel, "_model", new AssemblyOrderActionsManagerModel());
        typeof(AssemblyOrderViewModel).GetProperty(nameof(AssemblyOrderViewModel.AssemblyOrderActionsManagerPanelViewModel))!.SetValue(order, panel);
        return order;
    }

    private static AssemblyOrderItemViewModel Row(long? id, long itemId)
    {
        var row = LaidViewModels.Lay<AssemblyOrderItemViewModel>(new ViewParams());
        row.Model = new AssemblyOrderItemModel { Id = id, Item = new SellingItemModel { Id = itemId }, Qty = 3 };
        row.Id = id;
        return row;
    }

    private static Task Refresh(AssemblyOrderViewModel order) => (Task)typeof(AssemblyOrderViewModel).GetMethod("RefreshInternal", Hidden)!.Invoke(order, null)!;

    private static void Set(object target, string field, object value)
    {
        const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        var type = target.GetType();
        while (type.GetField(field, declared) == null)
        {
            type = type.BaseType!;
        }

        type.GetField(field, declared)!.SetValue(target, value);
    }
}
