using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.LocationMovement;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Tests.Remote;
using OMS.ViewModels.Core.Base;
using OMS.CashRegister.Domain.Models;
using OMS.ViewModels.CashRegister.CloseCashRegister;
using OMS.Helpers.Security;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Filter.CommissionSettings;
using OMS.ViewModels.Commission;
using OMS.ViewModels.ContainerLoadTracking.List;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Dialogs;
using OMS.ViewModels.Dictionary.LocationMovement;
using OMS.ViewModels.Dictionary.Pallet;
using OMS.ViewModels.FileStorage;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.InventoryCountRequest;
using OMS.ViewModels.Item.LotSerial;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.Reports;
using OMS.ViewModels.VendorCredit.Edit;
using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The list screens' jobs followed from what their dialogs are handed to the server call, against Flurl's HttpTest (no
/// server). The constructors' parameter types need WPF, which does not load here, so the view models are built without
/// them and their fields laid as the constructors lay them.
/// </summary>
public class ListJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public ListJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task Marking_a_line_searches_the_reasons_of_the_document_type_its_opener_hands()
    {
        _http.RespondWith("{\"List\":[]}");
        // What DocumentTagAttentionController.MarkItemAttentionNeeded hands the dialog: the line as "Id", its document's type as "InputParameter".
        var dialog = Build<MarkAttentionNeededDialogViewModel>(new ViewParams
        {
            ["Id"] = new IdTypeModel(5, BusinessObjectType.SaleOrderItem),
            ["InputParameter"] = BusinessObjectType.SaleOrder
        });
        typeof(MarkAttentionNeededDialogViewModel).GetField("_attentionNeededReasonService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(dialog, new AttentionNeededReasonService(RemoteServiceTests.Client("ListJobTests")));

        await (Task<bool>)typeof(MarkAttentionNeededDialogViewModel).GetMethod("SearchAttentionNeededReasonsByName", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(dialog, [new SearchFilterModel { Search = "late", Skip = 0, Take = 20 }])!;

        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/Search", call.Request.Url.Path);
        Assert.Equal((long)BusinessObjectType.SaleOrder, (long)JObject.Parse(call.RequestBody)["BusinessObjectType"]!);
    }

    [Fact]
    public void What_a_screen_is_handed_is_gone_for_the_next_screen_that_opens()
    {
        // The session's one ViewParams, as a split, the offer's Create SO ("No"), a receipt's serial numbers, a bill's credit,
        // a document's attention mark, the bulk pallet assign's New and a location's Move leave it for the screens they open.
        var shared = new ViewParams
        {
            ["PurchaseOrderId"] = 7L, ["OpenCustomerListName"] = "Acme", ["OrderItemIds"] = new List<InitSaleOrderItemParamModel>(),
            ["ItemReceiptNumber"] = "IR-1", ["CreatedFromBill"] = true, ["InputParameter"] = BusinessObjectType.Bill,
            ["ShipOrderNumbers"] = new List<NameDto>(), ["AdditionalData"] = FreightPackingType.Carton, ["InventoryLocationId"] = 3L, ["WarehouseId"] = 2L
        };

        Assert.Equal(7L, Build<PurchaseOrderViewModel>(shared).PurchaseOrderId);
        Build<CustomerListViewModel>(shared, "InitFilterParams");
        Build<SearchSerialNumbersViewModel>(shared);
        Assert.True(Build<VendorCreditViewModel>(shared).CreatedFromBill);
        Build<MarkAttentionNeededDialogViewModel>(shared);
        // The open purchase order list's Receive, then the menu's New Item Receipt.
        shared["InputParameter"] = new ItemReceiptParamModel { PurchaseOrderIds = [7] };
        Assert.NotNull(Build<ItemReceiptViewModel>(shared).ItemReceiptParamModel);
        Build<PalletEditViewModel>(shared);
        Build<LocationMovementTabListViewModel>(shared);

        // Each screen took what it was handed, so a purchase order or a vendor credit opened next is a new one of its own.
        Assert.Empty(shared);
        Assert.Null(Build<PurchaseOrderViewModel>(shared).PurchaseOrderId);
        Assert.False(Build<VendorCreditViewModel>(shared).CreatedFromBill);
        Assert.Null(Build<ItemReceiptViewModel>(shared).ItemReceiptParamModel);
    }

    [Fact]
    public async Task The_customer_editors_delete_asks_for_orders_and_deletes_through_TryDelete()
    {
        _http.RespondWith("{\"Model\":false}").RespondWith("{\"Model\":true}");
        var service = new CustomerService(null, null, null, null, RemoteServiceTests.Client("ListJobTests"), null, null, null, null, null);

        // What the editor's Delete hands its command once the question is answered Yes: the customer, without its orders or contacts.
        Assert.True(await new DeleteCustomerCommand(service).ExecuteAsync(new ModelDeleteInfo<long>(9, false, false)));

        Assert.Collection(_http.CallLog,
            call => Assert.EndsWith("/Customer/HasOrders?customerId=9", call.Request.Url.ToString()),
            call => Assert.Equal(("/Customer/TryDelete", 9L), (call.Request.Url.Path[call.Request.Url.Path.LastIndexOf("/Customer/")..], (long)JObject.Parse(call.RequestBody)["Id"]!)));
    }

    [Fact]
    public void The_customer_editors_delete_tells_the_user_of_a_customer_with_orders()
    {
        // The question and the notice are message boxes, which need WPF, so the editor's Delete is read from its IL: once the
        // question is answered Yes, it asks the server whether the customer has orders and says so ("Customer in use").
        using var calls = new MethodCalls();
        var reached = calls.Reached(calls.Type("OMS.ViewModels.Customer.CustomerEditViewModel.CustomerEditViewModel"), "Delete");

        Assert.Contains(reached, call => call.Name == "HasOrdersAsync");
        Assert.Contains(reached, call => call.Name == "get_m_customerInUse");
    }

    [Fact]
    public void The_register_closing_takes_the_day_that_End_of_register_day_hands_it_once()
    {
        // What End of register day hands the closing it opens: the day, as "InputParameter".
        var day = new EndOfRegisterDayModel { Id = 4 };
        var shared = new ViewParams { ["InputParameter"] = day };
        var dayOf = typeof(CloseCashRegisterViewModel).GetProperty("EndOfRegisterDayModel", BindingFlags.Instance | BindingFlags.NonPublic)!;

        Assert.Same(day, dayOf.GetValue(Build<CloseCashRegisterViewModel>(shared)));
        // A closing opened next ("View balance") keeps its own day and deposit account.
        Assert.Null(dayOf.GetValue(Build<CloseCashRegisterViewModel>(shared)));
    }

    /// <summary>
    /// File storage "Move to": the folder picker that "Open move to popup" shows closes once Move hands its pick to the storage
    /// screen (SavePopup), which moves the ticked files.
    /// </summary>
    [Fact]
    public void The_file_storage_folder_picker_closes_after_the_move()
    {
        var picker = LaidViewModels.Lay<FoldersDetailedViewModel>();
        picker.Model = new MoveToDto { FilesIds = [4] };
        // Its folders load through the folder service, which is not laid here.
        picker.Show();
        var moved = false;
        picker.SavePopup += (_, _) => moved = true;
        var folder = LaidViewModels.Lay<FolderExpandViewModel>();
        folder.Model = new FolderExpandModel { Id = 3 };
        picker.SelectedFolder = folder;

        picker.MoveCommand.Execute(null);

        Assert.True(moved);
        Assert.False(picker.IsVisiblePanel);
    }

    [Theory]
    [InlineData(nameof(InventoryCountRequestViewModel.CreateInventoryCountCommand), BusinessObjectType.InventoryCountOrder)]
    [InlineData(nameof(InventoryCountRequestViewModel.CreateInventoryAdjustmentCommand), BusinessObjectType.InventoryAdjustment)]
    public async Task Create_inventory_count_or_adjustment_opens_a_new_one_with_the_ticked_requests(string command, BusinessObjectType opens)
    {
        // The ticked row stands for two requests, which the server hands back with their warehouse.
        _http.RespondWith("{\"List\":[{\"Id\":1,\"ItemId\":3,\"WarehouseId\":2},{\"Id\":4,\"ItemId\":3,\"WarehouseId\":2}]}");
        var shared = new ViewParams { ["Id"] = 8L };
        var list = LaidViewModels.Lay<InventoryCountRequestViewModel>(shared);
        var row = LaidViewModels.Lay<InventoryCountRequestItemViewModel>();
        row.Model = new InventoryCountRequestDto { Ids = [1, 4] };
        row.SetSelection(true);
        typeof(OMS.ViewModels.Core.Base.ListViewModel<InventoryCountRequestDto, InventoryCountRequestFilter, InventoryCountRequestItemViewModel>)
            .GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(list, new OMS.Utils.ObservableRangeCollection<InventoryCountRequestItemViewModel>([row]));
        var opened = new List<object[]>();
        var navigation = DimensionListJobTests.Recorder.Of<ITransactionNavigationHelper>(Task.CompletedTask, opened);
        typeof(InventoryCountRequestViewModel).GetField("_inventoryCountRequestService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, new InventoryCountRequestService(RemoteServiceTests.Client("ListJobTests")));
        typeof(InventoryCountRequestViewModel).GetField("_transactionNavigationHelper", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(list, navigation);

        // The notice shown once the editor is opened is a message box, which needs WPF.
        var error = await Record.ExceptionAsync(((MireDex.Client.Commands.SimpleAsyncDelegateCommand)typeof(InventoryCountRequestViewModel).GetProperty(command)!.GetValue(list)!).ExecuteAsync);
        Assert.True(error is null or FileNotFoundException, error?.ToString());

        // The editor starts as a new one ("Id" gone) and reads its lines from "InputParameter".
        Assert.False(shared.ContainsKey("Id"));
        Assert.Equal([1L, 4L], shared.Get<List<InventoryCountRequestShortDto>>("InputParameter")!.Select(x => x.Id!.Value));
        Assert.Equal(new object[] { opens, null, null, null }, Assert.Single(opened));
    }

    [Theory]
    [InlineData(nameof(InventoryCountRequestViewModel.CreateInventoryCountCommand))]
    [InlineData(nameof(InventoryCountRequestViewModel.CreateInventoryAdjustmentCommand))]
    public async Task Create_inventory_count_or_adjustment_with_a_ticked_row_that_holds_no_requests_opens_nothing(string command)
    {
        // The ticked row carries no request ids, so the server hands back no requests.
        _http.RespondWith("{\"List\":[]}");
        var list = LaidViewModels.Lay<InventoryCountRequestViewModel>(new ViewParams());
        var row = LaidViewModels.Lay<InventoryCountRequestItemViewModel>();
        row.Model = new InventoryCountRequestDto();
        row.SetSelection(true);
        typeof(OMS.ViewModels.Core.Base.ListViewModel<InventoryCountRequestDto, InventoryCountRequestFilter, InventoryCountRequestItemViewModel>)
            .GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(list, new OMS.Utils.ObservableRangeCollection<InventoryCountRequestItemViewModel>([row]));
        var opened = new List<object[]>();
        typeof(InventoryCountRequestViewModel).GetField("_inventoryCountRequestService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, new InventoryCountRequestService(RemoteServiceTests.Client("ListJobTests")));
        typeof(InventoryCountRequestViewModel).GetField("_transactionNavigationHelper", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, DimensionListJobTests.Recorder.Of<ITransactionNavigationHelper>(Task.CompletedTask, opened));

        var error = await Record.ExceptionAsync(((MireDex.Client.Commands.SimpleAsyncDelegateCommand)typeof(InventoryCountRequestViewModel).GetProperty(command)!.GetValue(list)!).ExecuteAsync);

        Assert.True(error is null, error?.ToString());
        Assert.Empty(opened);
    }

    [Fact]
    public void A_pallet_of_the_store_a_movement_goes_to_is_set_on_the_ticked_rows()
    {
        // The row's pallet lookup lists the pallets of its target store; Bulk set pallet hands the one picked to the other
        // ticked rows (SetPallet). These rows move from store 1 to store 2.
        var list = LaidViewModels.Lay<LocationMovementListViewModel>();
        var row = LaidViewModels.Lay<LocationMovementListItemViewModel>();
        typeof(EditViewModel<LocationMovementListItemDto>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(row, new LocationMovementListItemDto { WarehouseFromId = 1, WarehouseTo = new WarehouseDto { Id = 2 } });
        row.ParentViewModel = list;

        row.SetPallet(new PalletListDto { Id = 9, WarehouseId = 2, InventoryLocationId = 4 });

        Assert.Equal(9L, row.Pallet?.Id);
        GC.KeepAlive(list);
    }

    [Fact]
    public async Task Clear_filter_of_the_commission_report_without_the_approval_workflow_searches_every_status()
    {
        // The company runs no approval workflow, so the start shows the All tab and hides the sub-tabs.
        var report = LaidViewModels.Lay<CommissionReportListViewModel>();
        typeof(BaseSalesRepReportViewModel<CommissionReportItemDto, CommissionReportFilter, CommissionReportItemViewModel>)
            .GetField("_salesRepFilterRestrictionHelper", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(report, new SalesRepFilterRestrictionHelper());
        report.ColumnSelector = LaidViewModels.Lay<OMS.ViewModels.Core.ColumnPicker.ColumnSelectorViewModel>();
        report.EnableCommissionApprovalWorkflow = false;
        report.SelectedSubTab = CommissionSubTab.All;

        // Clear filter resets the filters, then refreshes the column picker, which needs WPF, which does not load here.
        var error = await Record.ExceptionAsync(() => report.ClearFilterCommand.ExecuteAsync());
        Assert.True(error is null or FileNotFoundException, error?.ToString());
        report.Filter = new CommissionReportFilter();
        typeof(CommissionReportListViewModel).GetMethod("ApplySearchParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(report, null);

        Assert.Equal(CommissionSubTab.All, report.SelectedSubTab);
        Assert.Null(report.Filter.CommissionStatuses);
    }

    [Fact]
    public void Editing_from_the_load_order_item_list_opens_the_load_order_of_the_selected_row()
    {
        var list = LaidViewModels.Lay<ContainerLoadOrderOrderItemListViewModel>();
        var row = LaidViewModels.Lay<ContainerLoadOrderItemListItemViewModel>();
        row.Model = new ContainerLoadOrderItemListItemModel { Id = 5, ContainerLoadOrderId = 12 };
        list.SelectedModel = row;
        var opened = new List<object[]>();
        typeof(ContainerLoadOrderOrderItemListViewModel).GetField("_transactionNavigationHelper", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, DimensionListJobTests.Recorder.Of<ITransactionNavigationHelper>(Task.CompletedTask, opened));

        list.EditCommand.Execute();

        Assert.Equal(new object[] { BusinessObjectType.ContainerLoadOrder, 12L, null, null }, Assert.Single(opened));
    }

    [Fact]
    public void Lowering_an_allocation_that_overran_the_stock_to_fit_clears_the_availability_warning()
    {
        // Order lines availability with negative inventory on: of 10 in stock the first row takes 6, so the second row's 5
        // overruns; that row cannot go negative and warns until it is lowered to 4.
        var panel = LaidViewModels.Lay<OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelViewModel>();
        OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelItemViewModel Row(decimal allocate)
        {
            var row = LaidViewModels.Lay<OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelItemViewModel>();
            row.Model = new OMS.Models.Shared.OrderItemInfoForReserveDto { Name = "Chair", AvailableQty = 10m };
            row.CanChange = true;
            row.AllocateQty = allocate;
            return row;
        }
        var rows = new[] { Row(6m), Row(5m) };
        panel.SupportNegativeInventory = true;
        panel.Items = new System.Collections.ObjectModel.ObservableCollection<OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelItemViewModel>(rows);
        typeof(OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelViewModel).GetField("_groupHeaders", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new List<OMS.ViewModels.Orders.ViewItemsPanel.OrderListViewItemsPanelItemViewModel> { rows[0] });

        panel.RecalculateHeader(rows[1]);
        Assert.True(rows[0].AllocatedWarning, "the overrun does not warn");

        rows[1].AllocateQty = 4m;
        panel.RecalculateHeader(rows[1]);

        Assert.False(rows[1].AllocatedWarning, "the row still warns after its allocation fits");
        Assert.False(rows[0].AllocatedWarning, "the header still warns after the allocation fits");
    }

    private static T Build<T>(ViewParams viewParams, string start = "InitViewParamsInternal") where T : BaseViewModel
    {
        var viewModel = LaidViewModels.Lay<T>(viewParams);
        // The constructor reads its view parameters (BaseViewModel's InitViewParams).
        typeof(T).GetMethod(start, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(viewModel, []);
        return viewModel;
    }

}
