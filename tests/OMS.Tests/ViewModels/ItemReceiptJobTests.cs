using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Core.Providers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.SaleOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Providers.Cache;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.Utils;
using OMS.ViewModels.ContainerLoadTracking;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.ItemReceipt.Edit;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo;
using OMS.ViewModels.ItemReceipt.Edit.Managers;
using OMS.ViewModels.ItemReceipt.OpenPoList;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// A new item receipt opened with input ("Receive" from the open purchase order list, the create-bill answer, a return or
/// copy) starts from what its opener hands under "InputParameter", and loads the receipt the server makes from it.
/// </summary>
public class ItemReceiptJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public ItemReceiptJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task A_receipt_opened_from_the_open_purchase_order_list_starts_from_its_purchase_orders()
    {
        // The constructor's parameter types need WPF, which does not load here; the view parameters are laid as the base
        // constructor lays them, and read as it reads them.
        var input = new ItemReceiptNavigationData { PurchaseOrdersId = [7, 9], OpenedBy = "OpenPOList" };
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>(new ViewParams { ["InputParameter"] = input });

        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.Equal([7L, 9L], receipt.ItemReceiptParamModel.PurchaseOrderIds);

        // The start (ItemReceiptInitManager.Init) first lays the lines' ICollectionView, which needs WPF, so its branch for
        // such input is run, with the services it uses. It is followed up to the receipt's load: the flags set next raise
        // their changes by expressions over the view model's WPF-typed properties, which cannot be read here.
        var manager = (ItemReceiptInitManager)RuntimeHelpers.GetUninitializedObject(typeof(ItemReceiptInitManager));
        var itemMapper = new ItemReceiptItemMapper(new OrderNoteMapper(), new OrderTagMapper());
        Set(manager, "_itemReceiptService", new ItemReceiptService(itemMapper, new ItemReceiptMapper(new OrderNoteMapper(), itemMapper), null!, new OrderNoteMapper(), RemoteServiceTests.Client("ItemReceiptJobTests")));
        var settings = new MemoryCacheProvider<CompanySettingsDto>();
        settings.Set("company_settings", new CompanySettingsDto());
        Set(manager, "_companySettingsProvider", new CompanySettingsProvider(null!, settings, null!, null!, null!));
        _http.RespondWith("{\"Model\":{\"Number\":\"IR-5\",\"Items\":[]}}");

        var error = await Record.ExceptionAsync(() => (Task)typeof(ItemReceiptInitManager).GetMethod("InitNewByParam", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(manager, [receipt])!);

        Assert.True(error is null or FileNotFoundException, error?.ToString());

        var call = Assert.Single(_http.CallLog, c => c.Request.Url.Path.EndsWith("/ItemReceipt/InitNew"));
        Assert.Equal([7L, 9L], JObject.Parse(call.RequestBody)["PurchaseOrderIds"]!.Select(x => (long)x));
        Assert.Equal("IR-5", receipt.Model.Number);
    }

    [Fact]
    public void A_receipt_opened_with_an_id_starts_from_that_receipt_not_from_input_left_in_the_parameters()
    {
        // The list's Edit, a transaction or report link and the open PO list's draft answer hand "Id"; the start loads
        // the receipt by Id, and an "InputParameter" left by an earlier opening is not read.
        var viewParams = new ViewParams { ["Id"] = 12L, ["InputParameter"] = new ItemReceiptNavigationData { PurchaseOrdersId = [7] } };
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>(viewParams);

        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.Equal(12L, receipt.Id);
        Assert.Null(receipt.ItemReceiptParamModel);
    }

    [Fact]
    public void Show_allocation_on_an_unsaved_receipt_opens_no_allocation()
    {
        var viewParams = new ViewParams();
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>(viewParams);
        typeof(EditViewModel<ItemReceiptModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(receipt, new ItemReceiptModel());

        typeof(ItemReceiptViewModel).GetMethod("ShowAllocation", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.False(viewParams.ContainsKey("InputParameter"));
    }

    [Fact]
    public void A_quantity_typed_in_the_receipt_scan_window_works_out_its_cases()
    {
        // The typed quantity runs SetScannedQty, which works the cases out from the units per case.
        var scan = LaidViewModels.Lay<ItemReceiptScanViewModel>();
        Set(scan, "_cartonCaseManager", new CartonCaseManager());
        typeof(EditViewModel<ItemReceiptScanModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(scan, new ItemReceiptScanModel { QtyCasePack = 12 });

        scan.ScannedQty = 36;

        Assert.Equal(3m, scan.CasePack);
    }

    [Fact]
    public void With_zero_lines_excluded_the_lines_still_to_receive_show()
    {
        // A receipt from a purchase order with auto-fill off maps each line with its quantity left to receive and no
        // received quantity, while "Exclude zero items" starts on.
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>();
        Set(receipt, "_excludeZeroItems", true);
        var line = LaidViewModels.Lay<ItemReceiptItemViewModel>();
        line.Model = new ItemReceiptItemModel { Item = new SellingItemModel { Id = 4 } };
        line.QtyToReceive = 5;

        Assert.True(receipt.ItemsFilter(line));
        line.QtyToReceive = 0;
        Assert.False(receipt.ItemsFilter(line));
    }

    [Fact]
    public void A_blank_row_counts_as_no_line()
    {
        // The start adds blank rows (AddNewEmptyItem sets IsEmptyItem). Save's check (CanSave) and Delete item leave them
        // out: a blank row focused alone leaves Delete item off.
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>();
        Set(receipt, "_model", new ItemReceiptModel());
        var blank = LaidViewModels.Lay<ItemReceiptItemViewModel>();
        blank.Model = new ItemReceiptItemModel();
        blank.ParentViewModel = receipt;
        blank.IsEmptyItem = true;
        Set(receipt, "_orderItems", new ObservableRangeCollection<ItemReceiptItemViewModel>(new List<ItemReceiptItemViewModel> { blank }));
        Set(receipt, "_selectedOrderItem", blank);

        Assert.False((bool)typeof(ItemReceiptViewModel).GetMethod("CanDeleteItems", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null)!);
    }

    [Fact]
    public async Task A_receipt_whose_lines_meet_no_checklist_gets_no_checklist_instead_of_an_error()
    {
        // The receipt's save opens the checklist that its brands match (OrderChecklistManager.OpenForType); the server
        // finds none for the empty category list it is handed.
        _http.RespondWith("{\"List\":[]}");
        var manager = (OrderChecklistManager)RuntimeHelpers.GetUninitializedObject(typeof(OrderChecklistManager));
        Set(manager, "_orderChecklistService", new OrderChecklistService(RemoteServiceTests.Client("ItemReceiptJobTests")));

        var log = await manager.OpenForType(new NameDto(5, "IR-5", BusinessObjectType.ItemReceipt), new List<BrandDto>(), new List<NameDescriptionDto>());

        Assert.Null(log);
    }

    [Fact]
    public void A_second_scan_of_a_line_onto_the_same_pallet_adds_to_its_packing_row()
    {
        // Each scan log applied to the receipt (TryUpdatePackingItems) adds to the line's row on that pallet and location.
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>();
        Set(receipt, "_model", new ItemReceiptModel { PackingItems = new List<ItemReceiptPackingItemDto>() });
        var line = LaidViewModels.Lay<ItemReceiptItemViewModel>();
        line.Model = new ItemReceiptItemModel();
        var pallet = new PalletListDto { Id = 7 };
        var apply = typeof(ItemReceiptViewModel).GetMethod("TryUpdatePackingItems", BindingFlags.Instance | BindingFlags.NonPublic)!;

        apply.Invoke(receipt, new object[] { line, new ScanExceptionDto { ScannedQty = 3, PalletId = 7 }, pallet });
        apply.Invoke(receipt, new object[] { line, new ScanExceptionDto { ScannedQty = 2, PalletId = 7 }, pallet });

        Assert.True(receipt.PackingItems.Count == 1, $"packing rows: {string.Join(", ", receipt.PackingItems.Select(x => x.Qty))}");
        Assert.Equal(5m, receipt.PackingItems[0].Qty);
    }

    [Fact]
    public void A_qty_typed_in_a_second_location_row_without_sale_order_comes_off_the_first()
    {
        // Open item warehouse info on a line receiving 10, add a location to the no-sale-order group and type 4 in it.
        var panel = LaidViewModels.Lay<ItemReceiptItemWarehouseInfoDetailedPanelViewModel>();
        var line = LaidViewModels.Lay<ItemReceiptItemViewModel>();
        line.Model = new ItemReceiptItemModel { Qty = 10m };
        Set(panel, "_item", line);
        var group = LaidViewModels.Lay<ItemReceiptItemWarehouseInfoGroupItemViewModel>();
        var rows = new[] { LaidViewModels.Lay<ItemReceiptItemWarehouseInfoItemViewModel>(), LaidViewModels.Lay<ItemReceiptItemWarehouseInfoItemViewModel>() };
        foreach (var row in rows)
        {
            row.Model = new ItemReceiptItemLocationInfoModel();
            row.ParentGroup = group;
            row.ParentViewModel = panel;
        }
        rows[0].Model.Qty = 10m;
        group.Items = new ObservableCollection<ItemReceiptItemWarehouseInfoItemViewModel>(rows);
        Set(panel, "_groups", new List<ItemReceiptItemWarehouseInfoGroupItemViewModel> { group });

        rows[1].Qty = 4m;

        Assert.True(rows[0].Qty == 6m, $"first row holds {rows[0].Qty} of 10 received beside 4");
    }

    [Fact]
    public void Set_zero_qty_on_selected_lines_leaves_the_blank_row_blank()
    {
        // The user selects a line already received and the blank row under it, then runs "Set zero qty".
        var receipt = LaidViewModels.Lay<ItemReceiptViewModel>();
        Set(receipt, "_model", new ItemReceiptModel());
        var line = LaidViewModels.Lay<ItemReceiptItemViewModel>();
        line.Model = new ItemReceiptItemModel { Qty = 5m };
        var blank = LaidViewModels.Lay<ItemReceiptItemViewModel>();
        blank.Model = new ItemReceiptItemModel();
        blank.IsEmptyItem = true;
        line.Selected = blank.Selected = true;
        Set(receipt, "_orderItems", new ObservableRangeCollection<ItemReceiptItemViewModel>(new List<ItemReceiptItemViewModel> { line, blank }));

        typeof(ItemReceiptViewModel).GetMethod("SetZeroQty", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(receipt, null);

        Assert.True(blank.ReceivedQty == null && blank.IsEmptyItem, $"blank row qty {blank.ReceivedQty}, still blank {blank.IsEmptyItem}");
        Assert.Equal(5m, line.ReceivedQty);
    }

    [Fact]
    public async Task Create_sale_order_from_container_loads_opens_each_sale_order_the_loads_make()
    {
        // Two ticked loads of two drop ships: the server makes a sale order for each, and each opens as a new sale order
        // that starts from its model, handed under "InputModel".
        _http.RespondWith("{\"List\":[{\"Number\":\"SO-1\"},{\"Number\":\"SO-2\"}]}");
        var shared = new ViewParams();
        var list = LaidViewModels.Lay<ContainerLoadListViewModel>(shared);
        var rows = new[] { 3L, 4L }.Select(id =>
        {
            var row = LaidViewModels.Lay<ContainerLoadTrackingListItemViewModel>();
            row.Model = new ContainerLoadTrackingListItemModel { Id = id };
            row.Selected = true;
            return row;
        });
        Set(list, "<Items>k__BackingField", new ObservableRangeCollection<ContainerLoadTrackingListItemViewModel>(rows));
        var itemMapper = new SaleOrderItemMapper(new OrderNoteMapper(), new OrderTagMapper());
        Set(list, "_saleOrderService", new SaleOrderService(new SaleOrderMapper(new OrderNoteMapper(), new UserMapper(), null!, itemMapper, null!), itemMapper,
            new PaymentMapper(null!), RemoteServiceTests.Client("ItemReceiptJobTests"), null!, null!, new OrderNoteMapper(), new RemoteServiceTests.Online(), null!, null!));
        var opened = new List<string>();
        Set(list, "_transactionNavigationHelper", OpenedSaleOrders.Of(shared, opened));

        await list.CreateSaleOrderCommand.ExecuteAsync();

        Assert.Equal(["SO-1", "SO-2"], opened);

        // The sale order takes its model out of the shared parameters, so the next sale order opened without one opens blank.
        var order = LaidViewModels.Lay<OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel>(shared);
        typeof(OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel).GetMethod("InitViewParamsInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(order, null);
        Assert.Equal("SO-2", order.InitOrderModel?.Number);
        Assert.False(shared.HasValue("InputModel"));
    }

    [Fact]
    public void Open_barcodes_on_a_print_preview_row_reloads_them_after_the_item_window_closes()
    {
        // The item window and its reload need WPF, so the row's opening is read from its IL: the window opens modal (the
        // reload that follows waits for it to close), not as a tab that leaves the reload to run at once.
        using var calls = new MethodCalls();
        var reached = calls.Reached(calls.Type("OMS.ViewModels.ItemReceipt.Edit.PrintPreview.ItemReceiptPrintPreviewItemViewModel`1"), "OpenBarcodes");

        Assert.Contains(("OMS.Navigation.NavigationExplorer", "ShowQuickItemEdit"), reached);
        Assert.DoesNotContain(("OMS.Navigation.NavigationExplorer", "ShowQuickItemEditMdi"), reached);
    }

    /// <summary>Notes, at each opening, the number of the sale order found under "InputModel" (null for a blank one).</summary>
    public class OpenedSaleOrders : DispatchProxy
    {
        private ViewParams _viewParams;
        private List<string> _opened;

        public static ITransactionNavigationHelper Of(ViewParams viewParams, List<string> opened)
        {
            var proxy = Create<ITransactionNavigationHelper, OpenedSaleOrders>();
            ((OpenedSaleOrders)(object)proxy)._viewParams = viewParams;
            ((OpenedSaleOrders)(object)proxy)._opened = opened;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            _opened.Add(_viewParams.Get<SaleOrderModel>("InputModel")?.Number);
            return Task.CompletedTask;
        }
    }

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
        {
            type = type.BaseType!;
        }

        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!.SetValue(target, value);
    }
}
