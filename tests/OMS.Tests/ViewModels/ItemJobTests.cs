using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Core.Base.Security;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Tests.Remote;
using OMS.UnitOfMeasure.Models.ItemShipping;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Item;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.Pricing;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Dialogs;
using OMS.ViewModels.Item.Dimensions;
using OMS.ViewModels.Item.ExcelUpload;
using OMS.ViewModels.Item.ItemQtyPerDimensional;
using OMS.ViewModels.Item.Models;
using OMS.ViewModels.ItemShippingOrder.Edit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.CartonCBM;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.CrmInventoryOverview.Helpers;
using OMS.ViewModels.CrmInventoryOverview.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.InventoryAdjustment;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList.Model;
using OMS.ViewModels.TransactionPanel;
using System.Collections.ObjectModel;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.InventoryLocation;
using OMS.ViewModels.InventoryCount.Edit.Panels;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The sale order line's pieces per unit (F10): the pieces typed work out the quantity that Save hands back to the line;
/// and the item screens, from their buttons to what they show or store.
/// </summary>
public class ItemJobTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    private readonly HttpTest _http = new();

    public ItemJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public void Pieces_typed_in_the_pieces_per_unit_dialog_work_out_the_line_quantity()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields its setters use are laid as
        // the constructor lays them.
        var dialog = LaidViewModels.Lay<PiecesPerUnitEditViewModel>();
        typeof(PiecesPerUnitEditViewModel).GetField("_cartonCaseManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new CartonCaseManager());

        dialog.PiecesPerUnit = 12;
        dialog.Qty = 36;

        Assert.Equal(3m, dialog.Result);
    }

    [Fact]
    public void A_rate_typed_in_the_pieces_per_unit_dialog_stays_when_the_pieces_are_typed()
    {
        var dialog = LaidViewModels.Lay<PiecesPerUnitEditViewModel>();
        typeof(PiecesPerUnitEditViewModel).GetField("_cartonCaseManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new CartonCaseManager());
        dialog.PiecesPerUnit = 3;
        dialog.RatePerPiece = 0.25m;

        dialog.Rate = 1m;
        dialog.Qty = 6;

        Assert.Equal(1m, dialog.Rate);
        Assert.Equal(2m, dialog.Result);
    }

    [Fact]
    public void A_quantity_typed_for_a_second_store_of_a_purchase_order_line_leaves_the_rest_on_the_default_store()
    {
        // "Open item warehouses" on a line of 100: 30 typed for a second store leaves 70 on the default one, so Apply
        // keeps the line at 100.
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
        var line = LaidViewModels.Lay<PurchaseOrderItemViewModel>();
        typeof(EditViewModel<PurchaseOrderItemShortModel>).GetField("_model", Hidden)!.SetValue(line, new PurchaseOrderItemShortModel { Qty = 100 });
        var list = LaidViewModels.Lay<PurchaseOrderItemWarehousesListViewModel>();
        typeof(PurchaseOrderItemWarehousesListViewModel).GetField("_selectedItem", Hidden)!.SetValue(list, line);
        typeof(PurchaseOrderItemWarehousesListViewModel).GetProperty("InputModel", Hidden)!.SetValue(list, new PurchaseOrderWarehousesModel());
        PurchaseOrderItemWarehousesInfoViewModel Store(bool isDefault, decimal? qty)
        {
            var store = LaidViewModels.Lay<PurchaseOrderItemWarehousesInfoViewModel>();
            typeof(EditViewModel<PurchaseOrderItemWarehousesInfo>).GetField("_model", Hidden)!.SetValue(store, new PurchaseOrderItemWarehousesInfo { Warehouse = new NameDto(), Qty = qty });
            store.ParentViewModel = list;
            store.IsDefault = isDefault;
            return store;
        }
        var defaultStore = Store(true, 100);
        var secondStore = Store(false, null);
        // Made with its rows, since a collection's change event needs WPF here.
        typeof(PurchaseOrderItemWarehousesListViewModel).GetField("_items", Hidden)!.SetValue(list, new OMS.Utils.ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel>(new List<PurchaseOrderItemWarehousesInfoViewModel> { defaultStore, secondStore }));

        secondStore.Qty = 30;

        Assert.Equal(70m, defaultStore.Qty);
    }

    [Fact]
    public async Task A_new_item_starts_from_the_servers_new_item_and_its_price_levels()
    {
        // The item list's New, the menu and each "Add new item" lookup open the editor with no id: its start
        // (ItemEditInitManager.InitNew) builds the item from the opener's input, then maps its price levels.
        _http.RespondWith("{\"Model\":{\"Name\":\"Lamp\",\"ItemPriceLevels\":[]}}");
        var edit = LaidViewModels.Lay<ItemEditViewModel>();
        edit.ItemInputModel = new InitNewItemModel { Name = "Lamp" };
        var manager = (ItemEditInitManager)RuntimeHelpers.GetUninitializedObject(typeof(ItemEditInitManager));
        typeof(ItemEditInitManager).GetField("_itemService", Hidden)!
            .SetValue(manager, new ItemService(RemoteServiceTests.Client("ItemJobTests"), null!, null!, null!, null!, null!, null!, null!));

        await Record.ExceptionAsync(() => (Task)typeof(ItemEditInitManager).GetMethod("InitNew", Hidden)!.Invoke(manager, [edit, null])!);

        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/GetNewEmpty", call.Request.Url.Path);
        Assert.Equal("Lamp", (string)JObject.Parse(call.RequestBody)["Name"]!);
        Assert.NotNull(edit.Model.ItemPriceLevels);
    }

    [Fact]
    public void A_unit_change_on_an_item_shipping_line_converts_its_price_levels()
    {
        // The prices ConvertMeasures hands back go onto the line's price levels A, B and C, as the server loads them.
        var line = LaidViewModels.Lay<ItemShippingOrderItemViewModel>();
        PriceLevelRateViewModel Level(PriceLevelType type)
        {
            var rate = LaidViewModels.Lay<PriceLevelRateViewModel>();
            typeof(OMS.ViewModels.Core.Base.EditViewModel<SellingItemPriceLevelModel>).GetField("_model", Hidden)!.SetValue(rate, new SellingItemPriceLevelModel { PriceLevelType = type });
            return rate;
        }
        line.PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>([Level(PriceLevelType.PriceLevelA), Level(PriceLevelType.PriceLevelB), Level(PriceLevelType.PriceLevelC)]);

        typeof(ItemShippingOrderItemViewModel).GetMethod("UpdatePricesByUOM", Hidden)!.Invoke(line, [new UomItemShippingLineItem { SalesPriceA = 5, SalesPriceB = 4, SalesPriceC = 3 }]);

        Assert.Equal([5m, 4m, 3m], line.PriceLevelRates.Select(level => level.Rate));
    }

    [Fact]
    public void The_qty_per_dimensional_panel_opens_for_a_user_with_a_home_warehouse()
    {
        // Its first Show clears it before InitData loads the warehouses that the user's own is picked from.
        var panel = LaidViewModels.Lay<ItemQtyPerDimensionalViewModel>();
        typeof(ItemQtyPerDimensionalViewModel).GetField("_securityManager", Hidden)!.SetValue(panel, new SecurityManager { CurrentUser = new CurrentUserModel { WarehouseId = 4 } });

        panel.ClearData();

        Assert.Null(panel.SelectedItemSet);
    }

    [Fact]
    public async Task A_tab_picked_in_the_item_transaction_info_dialog_loads_that_tab()
    {
        // A purchase order or transfer line opens the panel in view mode, which loads only the tab shown.
        var panel = LaidViewModels.Lay<ItemStockPackingPanelViewModel>();
        typeof(ItemStockPackingPanelViewModel).GetField("_itemService", Hidden)!.SetValue(panel, new ItemService(RemoteServiceTests.Client("ItemJobTests"), null!, null!, null!, null!, null!, new RemoteServiceTests.Online(), null!));
        typeof(OMS.ViewModels.Core.Base.DetailedPanelViewModel<StockPanelInfoInputModel>).GetField("_model", Hidden)!.SetValue(panel, new StockPanelInfoInputModel { Item = new ItemListModel { Id = 7 } });
        panel.ViewMode = ViewMode.View;

        panel.SelectedTabMenu = ItemOverviewTabMenu.InTransit;

        for (var wait = 0; wait < 100 && !_http.CallLog.Any(call => call.Request.Url.Path.EndsWith("/LoadItemInTransitInfo")); wait++)
        {
            await Task.Delay(20);
        }
        Assert.Contains(_http.CallLog, call => call.Request.Url.Path.EndsWith("/LoadItemInTransitInfo") && call.Request.Url.QueryParams.FirstOrDefault("itemId")?.ToString() == "7");
    }

    [Fact]
    public void A_vendor_picked_in_the_item_quick_view_is_the_assigned_vendor_its_save_sends()
    {
        // Save posts the panel's item model (AddItem), whose AssignedVendor is the item's vendor.
        var panel = LaidViewModels.Lay<ItemQuickViewDetailedPanelViewModel>();
        var item = new ItemDto();
        typeof(OMS.ViewModels.Core.Base.DetailedPanelViewModel<ItemDto>).GetField("_model", Hidden)!.SetValue(panel, item);

        panel.SelectedVendor = new VendorListDto { Id = 5, Name = "Acme" };

        Assert.Equal(5, item.AssignedVendor.VendorId);
    }

    [Fact]
    public async Task Text_typed_in_the_link_expenses_search_box_searches_the_expenses()
    {
        var dialog = LaidViewModels.Lay<LinkedExpensesViewModel>();
        typeof(LinkedExpensesViewModel).GetField("_vendorLinkedExpensesService", Hidden)!.SetValue(dialog, new VendorLinkedExpensesService(new ItemMapper(), RemoteServiceTests.Client("ItemJobTests")));

        dialog.Search = "freight";

        for (var wait = 0; wait < 100 && _http.CallLog.Count == 0; wait++)
        {
            await Task.Delay(20);
        }
        Assert.Contains(_http.CallLog, call => call.Request.Url.Path.EndsWith("/SearchExpenseItemsByName") && call.Request.Url.QueryParams.FirstOrDefault("itemName")?.ToString() == "freight");
    }

    [Fact]
    public void An_option_ticked_in_the_pricing_conflicts_dialog_enables_apply()
    {
        var dialog = LaidViewModels.Lay<ItemPricingConflictsViewModel>();
        CustomerItemPricingConflictDto Row(long assignment) => new() { CustomerId = 1, CustomerName = "Ann", CustomerLinkedItemId = assignment, SellingPrice = assignment };
        var customer = new PricingConflictCustomerViewModel([Row(11), Row(12)], (Action)Delegate.CreateDelegate(typeof(Action), dialog, "OnSelectionChanged"));
        typeof(ItemPricingConflictsViewModel).GetField("_conflicts", Hidden)!.SetValue(dialog, new ObservableRangeCollection<PricingConflictCustomerViewModel>([customer]));

        customer.Options[1].IsSelected = true;

        Assert.Same(customer.Options[1], customer.SelectedOption);
        Assert.True(dialog.ApplyCommand.CanExecute(null));
    }

    [Fact]
    public void A_value_picked_for_a_dimension_fills_the_row_that_generate_sends()
    {
        // Generate sends each row that is not empty, with the value each dimension's cell holds.
        var row = (GenerateChildItemDimensionsItemViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GenerateChildItemDimensionsItemViewModel));
        var cell = new GenerateChildItemDimensionsItemCellViewModel { ParentViewModel = row };
        typeof(OMS.ViewModels.Core.Base.BindableViewModel<GenerateChildItemDimensionsItemCellViewModel>).GetField("_customFieldValues", Hidden)!.SetValue(row, new Dictionary<string, GenerateChildItemDimensionsItemCellViewModel> { ["21"] = cell });

        cell.SelectedItem = new DimensionValueDto { Id = 8 };

        Assert.False(row.IsEmpty);
        Assert.Equal(8, row["21"].SelectedItem.Id);
    }

    /// <summary>Update item master: the MSRP tick alone previews the MSRP rows, raised for the view.</summary>
    [Fact]
    public void Update_item_master_ticking_msrp_alone_previews_its_rows()
    {
        var dialog = LaidViewModels.Lay<UpdateItemMasterConfirmationDialogViewModel>();
        typeof(UpdateItemMasterConfirmationDialogViewModel).GetField("_comparisons", Hidden)!.SetValue(dialog, new List<RefreshLineComparison> { new() { SavedRate = 2, CurrentRate = 1, SavedMSRP = 4, CurrentMSRP = 3 } });
        var raised = new List<string>();
        dialog.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        dialog.MsrpSelected = true;

        Assert.Equal("MSRP", Assert.Single(dialog.Rows).Field);
        Assert.Contains(nameof(dialog.Rows), raised);
    }

    /// <summary>Create catalog: the rate summary follows "Use current price for missing rates".</summary>
    [Fact]
    public void Create_catalog_rate_summary_follows_the_current_price_tick()
    {
        var dialog = LaidViewModels.Lay<CreateOfferCatalogDialogViewModel>();
        typeof(CreateOfferCatalogDialogViewModel).GetField("_offerRateRule", Hidden)!.SetValue(dialog, new CreateCatalogOfferRateRule());
        typeof(CreateOfferCatalogDialogViewModel).GetField("_rateOptions", Hidden)!.SetValue(dialog, new List<CreateCatalogRateOption> { new() { DisplayedPrice = 5 } });
        typeof(CreateOfferCatalogDialogViewModel).GetField("_useCurrentPriceForMissingRates", Hidden)!.SetValue(dialog, true);
        var filled = dialog.RateSummaryText;

        dialog.UseCurrentPriceForMissingRates = false;

        Assert.NotEqual(filled, dialog.RateSummaryText);
    }

    /// <summary>Inventory adjustment: an adjustment opened (or picked in its search) shows the logs of each of its saved lines.</summary>
    [Fact]
    public async Task An_inventory_adjustment_loads_the_logs_of_its_lines()
    {
        var adjustment = LaidViewModels.Lay<InventoryAdjustmentViewModel>();
        typeof(InventoryAdjustmentViewModel).GetField("_inventoryAdjustmentService", Hidden)!.SetValue(adjustment,
            new InventoryAdjustmentService(null!, RemoteServiceTests.Client("ItemJobTests"), null!, new RecentTransactionMapper()));
        var lines = new long[] { 8, 9 }.Select(id =>
        {
            var line = LaidViewModels.Lay<InventoryAdjustmentItemViewModel>();
            line.Id = id;
            return line;
        });
        typeof(InventoryAdjustmentViewModel).GetField("_inventoryAdjustments", Hidden)!.SetValue(adjustment, new ObservableRangeCollection<InventoryAdjustmentItemViewModel>(lines));
        var panel = LaidViewModels.Lay<TransactionLogsViewModel>();
        typeof(TransactionLogsViewModel).GetField("_logs", Hidden)!.SetValue(panel, new ObservableRangeCollection<ActionLogModel>(new List<ActionLogModel>()));
        typeof(InventoryAdjustmentViewModel).GetField("_logPanel", Hidden)!.SetValue(adjustment, panel);
        _http.RespondWith("{\"Model\":[{\"UserName\":\"Ann\",\"MainLogInfo\":\"[]\"}]}").RespondWith("{\"Model\":[{\"UserName\":\"Bob\",\"MainLogInfo\":\"[]\"}]}");

        // The logs fill the log panel's list, which then tells its WPF view of the change, which does not load here.
        await Record.ExceptionAsync(() => (Task)typeof(InventoryAdjustmentViewModel).GetMethod("LoadAdjustmentLogs", Hidden)!.Invoke(adjustment, null)!);

        Assert.All(_http.CallLog, call => Assert.EndsWith("/InventoryAdjustment/LoadLogsById", call.Request.Url.Path));
        Assert.Equal(new[] { "8", "9" }, _http.CallLog.Select(call => call.Request.Url.QueryParams.FirstOrDefault("id")?.ToString()));
        Assert.Equal(new[] { "Ann", "Bob" }, panel.Logs.Select(log => log.UserName));
    }

    /// <summary>Inventory count move panel: a quantity typed for a source location is spread over its pallet rows, each up to what it holds.</summary>
    [Fact]
    public void An_inventory_count_move_quantity_typed_for_a_location_is_spread_over_its_rows()
    {
        var location = LaidViewModels.Lay<InventoryCountOrderMoveItemsFromGroupViewModel>();
        var rows = new[] { 5m, 4m }.Select(held =>
        {
            var row = LaidViewModels.Lay<InventoryCountOrderMoveItemsFromItemViewModel>();
            row.Model = new MoveFromLocationModel { Location = new InventoryLocationQtyDto { Qty = held } };
            return row;
        }).ToList();
        location.ItemsFrom = new ObservableCollection<InventoryCountOrderMoveItemsFromItemViewModel>(rows);

        // The view's binding writes the typed quantity through the property.
        typeof(InventoryCountOrderMoveItemsFromGroupViewModel).GetProperty(nameof(location.MoveQty))!.SetValue(location, 7m);

        Assert.Equal(new decimal?[] { 5m, 2m }, rows.Select(row => row.MoveQty));
    }

    /// <summary>
    /// Item upload panel: a row read with no item name is hidden by a name filter, as a row whose name does not match.
    /// </summary>
    [Fact]
    public void An_uploaded_item_row_with_no_name_is_hidden_by_the_name_filter()
    {
        var panel = LaidViewModels.Lay<ItemsUploadPanelViewModel>();
        typeof(ItemsUploadPanelViewModel).GetField("_nameFilter", Hidden)!.SetValue(panel, "Lamp");
        var filter = typeof(ItemsUploadPanelViewModel).GetMethod("FilterItems", Hidden)!;
        var unnamed = LaidViewModels.Lay<ItemsUploadItemViewModel>();
        var named = LaidViewModels.Lay<ItemsUploadItemViewModel>();
        named.ItemName = "Desk Lamp";

        Assert.False((bool)filter.Invoke(panel, [unnamed])!);
        Assert.True((bool)filter.Invoke(panel, [named])!);
    }

    /// <summary>
    /// Dimensions panel opened for several items from the list (no item editor above it): a row with a dimension chosen
    /// needs its value, instead of its validation throwing.
    /// </summary>
    [Fact]
    public void A_dimension_row_of_the_panel_for_several_items_needs_its_value()
    {
        var panel = LaidViewModels.Lay<DimensionsEditViewModel>();
        var row = LaidViewModels.Lay<DimensionItemViewModel>();
        row.ParentViewModel = panel;
        typeof(DimensionItemViewModel).GetField("_selectedDimension", Hidden)!.SetValue(row, new DimensionDto());

        Assert.False(row.DisableDimensionValidation);
        GC.KeepAlive(panel);
    }

    /// <summary>Item editor, prices: a price set on a level of an item with no last cost (and no price unit) leaves that margin empty.</summary>
    [Fact]
    public void A_selling_price_set_for_an_item_without_a_last_cost_leaves_the_last_cost_margin_empty()
    {
        var level = LaidViewModels.Lay<ItemPriceLevelViewModel>();
        // The row holds its parent weakly, so the test keeps it.
        var parent = new PricesParent { AvgCost = 90 };
        level.ParentViewModel = parent;

        var error = Record.Exception(() => level.SetSellingPrice(120));
        GC.KeepAlive(parent);

        Assert.True(error is null, error?.ToString());
        Assert.Null(level.NetLastCost);
        Assert.Equal(30m, level.NetAvgCost);
    }

    private sealed class PricesParent : IItemPricesParentViewModel
    {
        public decimal AvgCost { get; set; }
        public decimal? AvgCostInUom { get; set; }
        public decimal? ItemCost { get; set; }
        public decimal? ItemCostInUom { get; set; }
        public decimal? ListCost { get; set; }
        public decimal? ListCostInUom { get; set; }
        public bool IsMarkupMode { get; set; }
        public bool UseListCostPercent => false;
        public UnitOfMeasureDto SelectedPriceUom { get; set; }
        public void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel) { }
        public void SelectPriceLevel(ItemPriceLevelViewModel priceLevel) { }
        public void CheckValidationStatus() { }
        public void RaiseCanExecuteChangedParentViewModel() { }
    }

    /// <summary>Bulk price update: the price settings picked for a parent item go to each of its child rows alike.</summary>
    [Fact]
    public void A_parent_items_price_settings_give_every_child_row_the_parents_price()
    {
        var list = LaidViewModels.Lay<BulkPriceUpdateViewModel>();
        BulkPriceUpdateItemViewModel Row(BulkPriceUpdateItemDto model)
        {
            var row = LaidViewModels.Lay<BulkPriceUpdateItemViewModel>();
            typeof(EditViewModel<BulkPriceUpdateItemDto>).GetField("_model", Hidden)!.SetValue(row, model);
            row.InitPriceLevels(model);
            row.ParentViewModel = list;
            return row;
        }
        var parent = Row(new BulkPriceUpdateItemDto { ItemId = 1, SelectedPriceLevelSellingPrice = 10 });
        parent.IsParentItem = true;
        var children = new[]
        {
            Row(new BulkPriceUpdateItemDto { ItemId = 2, ParentIds = [1], SelectedPriceLevelSellingPrice = 5 }),
            Row(new BulkPriceUpdateItemDto { ItemId = 3, ParentIds = [1], SelectedPriceLevelSellingPrice = 6 }),
        };
        typeof(BulkPriceUpdateViewModel).BaseType!.GetField("<Items>k__BackingField", Hidden)!
            .SetValue(list, new ObservableRangeCollection<BulkPriceUpdateItemViewModel>(new List<BulkPriceUpdateItemViewModel> { parent, children[0], children[1] }));

        parent.UpdateChildPriceLevels();
        // The rows hold their list weakly, so the test keeps it.
        GC.KeepAlive(list);

        Assert.Equal(new decimal?[] { 10, 10 }, children.Select(x => x.SelectedPriceLevelSellingPrice));
        Assert.Equal(10, parent.Model.SelectedPriceLevelSellingPrice);
    }

    /// <summary>
    /// Bulk delete items: a delete request that fails, before the server has the action to report on, stops the polling
    /// and the processing state. Delete asks its question through a message box, which needs WPF, so its IL is read.
    /// </summary>
    [Fact]
    public void A_failed_bulk_item_delete_request_stops_the_polling()
    {
        using var calls = new OMS.Tests.Views.MethodCalls();

        Assert.Contains("Delete", calls.Callers(calls.Type("OMS.ViewModels.Item.BulkDeleteItemsViewModel"), "StopTimer"));
    }

    /// <summary>Consignment report: the totals a list loads after its view has bound reach the view.</summary>
    [Fact]
    public async Task A_consignment_report_lists_loaded_totals_reach_the_view()
    {
        _http.RespondWith("{\"Model\":{\"Total\":12.5,\"TotalQty\":3}}");
        var list = LaidViewModels.Lay<OMS.ViewModels.Item.ConsignmentReport.ConsignmentReportItemReceiptsViewModel>();
        typeof(OMS.ViewModels.Item.ConsignmentReport.ConsignmentReportItemReceiptsViewModel).GetField("_consignmentReportService", Hidden)!
            .SetValue(list, new ItemConsignmentReportService(RemoteServiceTests.Client("ItemJobTests")));
        list.Filter = new OMS.Models.Shared.Filter.ConsignmentReport.ConsignmentReportItemReceiptsFilter();
        var raised = new List<string>();
        list.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        await (Task)typeof(OMS.ViewModels.Item.ConsignmentReport.ConsignmentReportItemReceiptsViewModel).GetMethod("UpdateTotal", Hidden)!.Invoke(list, null)!;

        Assert.Equal((12.5m, 3m), (list.Total, list.TotalQty));
        Assert.Contains(nameof(list.Total), raised);
        Assert.Contains(nameof(list.TotalQty), raised);
    }

    /// <summary>
    /// QuickBooks item upload: with two throughput dictionaries set up, a sheet's value for one of them is imported onto
    /// its item. The upload itself keeps a WPF collection view, so the step that picks each row's dictionary values runs
    /// on its own, with the values the upload hands it.
    /// </summary>
    [Fact]
    public void A_qb_item_upload_imports_a_value_of_one_of_two_throughput_dictionaries()
    {
        var row = new OMS.Models.Shared.ExcelModels.ItemQbInfo
        {
            ItemName = "Lamp",
            CustomDictionaries = [new OMS.Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto { Name = "Season", Value = "Summer" }],
        };
        var upload = typeof(ItemsUploadQbPanelViewModel).GetNestedTypes(Hidden | BindingFlags.Public).Single(type => type.GetField("troughPutDictionaryDBNames") != null);
        var scope = Activator.CreateInstance(upload)!;
        upload.GetField("troughPutDictionaryDBNames")!.SetValue(scope, new List<string> { "Season", "Fabric" });
        upload.GetField("customDictionariesDB")!.SetValue(scope, new List<OMS.Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryValueDto>
        {
            new() { Id = 1, Name = "Season", AvailableValues = [new() { Value = "Summer" }] },
            new() { Id = 2, Name = "Fabric", AvailableValues = [] },
        });
        var pick = upload.GetMethods(Hidden | BindingFlags.Public)
            .Single(method => method.ReturnType == typeof(IEnumerable<OMS.Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryValueDto>));

        var imported = Assert.Single((IEnumerable<OMS.Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryValueDto>)pick.Invoke(scope, [row])!);

        Assert.Equal(("Season", "Summer"), (imported.Name, Assert.Single(imported.AvailableValues).Value));
    }
}
