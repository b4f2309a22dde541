/*
 * Tests for shipping, production and accounting view models and helpers. Each is built with
 * LaidViewModels.Lay and given private fields by reflection; the Set helper at the end does this
 * by field name. Paths that reach the server first switch Flurl to Newtonsoft and open an HttpTest
 * within the test. They then assert the single request's path and its JSON body. Paths that would
 * open WPF dialogs are checked by reading IL through MethodCalls, to see whether a method raises a
 * property or reaches a call. Tests that pass a ViewParams dictionary also check that
 * "InputParameter" is removed once it is read.
 */
using Flurl.Http;
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.LocationMovement;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.ViewModels.Dashboard.ECommerce.DetailedPanels;
using OMS.ViewModels.Dictionary.LocationMovement;
using OMS.ViewModels.LocationTags;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using System.Collections.ObjectModel;
using System.Reflection;
using Newtonsoft.Json.Linq;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Providers;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Tests.Remote;
using OMS.ViewModels.EcommerceShippingSchedule;
using MireDex.Client.Utils;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Managers.Weight;
using OMS.Models.Shared.Filter;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CompleteProduction;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory;
using OMS.Models.Schedule.Common;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Deposit;
using OMS.ViewModels.Dictionary.AccountingTransaction;
using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Shipping and production screens' paths that run without WPF: the assembly order's line actions and the work order's
/// complete label.
/// </summary>
public class ShippingJobTests
{
    /// <summary>
    /// The initializer gets a null dependency and an empty list of connected objects; the line
    /// delete must be answered with a single choice.
    /// </summary>
    [Fact]
    public async Task Assembly_order_Delete_order_item_is_offered_the_line_delete_choices()
    {
        // The editor hands the panel ActionType.Delete for a line; the initializer answers it as DeleteOrderItem.
        var choices = await new AssemblyOrderActionManagerInitializer(null!).InitializeOrderItems(4, ActionType.Delete, new List<ConnectedObjectDto>(), default, default);

        // The one choice's Key is the Delete value of AssemblyOrderItemDeleteActionType, cast to
        // int.
        Assert.Equal((int)AssemblyOrderItemDeleteActionType.Delete, Assert.Single(choices).Key);
    }

    [Fact]
    public async Task Print_complete_label_of_a_completed_ticket_builds_the_complete_label()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        var client = RemoteServiceTests.Client("ShippingJobTests");
        // Only the work order service has a client; every other dependency of the provider is
        // null.
        var provider = new WorkOrderLabelPrintProvider(new WorkOrderService(null!, client, null!), null!, null!, null!, null!, null!);
        // One production flow item holding one Completed ticket with Id 8, the id passed to Print.
        var workOrder = new WorkOrderModel
        {
            ProductionFlowItems = [new WorkOrderProductionFlowModel { Tickets = [new WorkOrderTicketDto { Id = 8, Status = WorkOrderTicketStatus.Completed }] }]
        };

        // The report itself is not rendered here (no company settings); the label's data is asked for the ticket.
        await provider.Print(workOrder, DocumentGenerationFormat.Pdf, 8);

        // Exactly one request, to the complete-label data endpoint, with Ids equal to [8].
        var call = Assert.Single(http.CallLog);
        Assert.EndsWith("/BuildWorkOrderCompleteTicketsLabelDataSource", call.Request.Url.Path);
        Assert.Equal(new long[] { 8 }, JObject.Parse(call.RequestBody)["Ids"]!.Select(x => (long)x));
    }

    [Fact]
    public void Send_to_pick_row_without_a_service_or_carrier_takes_them_from_its_pickers_and_loses_those_errors()
    {
        // The row's constructor needs WPF; the carriers its start loads are laid in its field.
        var row = LaidViewModels.Lay<CreateLtlLabelItemViewModel>();
        var carrier = new CarrierDto { Id = 3, Name = "Estes" };
        // The row's carrier list holds the one carrier with Id 3, the instance a later pick must
        // resolve to.
        typeof(CreateLtlLabelItemViewModel).GetField("_carriers", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(row, new List<CarrierDto> { carrier });
        row.Model = new ECommerceShippingScheduleSendToPickItemDto();
        row.Packages = new ObservableCollection<ECommerceSendToPickPackageDto>();
        // With an empty model and no packages, the error text carries "Service" and "Carrier"
        // among its newline-separated lines.
        row.RevalidateErrors();
        Assert.Contains("Service", row.ErrorMessage.Split('\n'));
        Assert.Contains("Carrier", row.ErrorMessage.Split('\n'));

        // A new CarrierDto with only Id 3: the Assert.Same that follows requires the row to take
        // the listed instance with that Id instead.
        row.Carrier = new CarrierDto { Id = 3 };
        // The picked service type must land in Model.PreselectedService; once both picks are made,
        // neither error line remains.
        row.SelectedServiceType = new ECommerceServiceTypeDto { Id = 5 };

        Assert.Same(carrier, row.Carrier);
        Assert.Equal(5L, row.Model.PreselectedService.Id);
        Assert.DoesNotContain("Service", row.ErrorMessage.Split('\n'));
        Assert.DoesNotContain("Carrier", row.ErrorMessage.Split('\n'));
    }

    [Fact]
    public void Send_to_pick_qty_per_package_typed_on_a_line_weighs_the_package()
    {
        // The package needs a WeightManager to work out its weight; the line is parented to it and
        // is its only item.
        var package = LaidViewModels.Lay<LtlPackageViewModel>();
        typeof(LtlPackageViewModel).GetField("_weightManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(package, new WeightManager());
        var line = LaidViewModels.Lay<LtlPackageItemViewModel>();
        line.ParentViewModel = package;
        package.ShipOrderItemPackageItems = new ObservableCollection<LtlPackageItemViewModel> { line };
        // The item weighs 8 lb in total over a quantity of 4, which is 2 lb per unit.
        line.SelectedItem = new ECommerceShipOrderItemDto { Id = 1, Qty = 4, TotalWeight = 8 };

        // 2 units at 2 lb each gives 4 lb, which must show as the package's WeightLb.
        line.ItemQty = 2;

        Assert.Equal(4m, package.WeightLb);
    }

    [Fact]
    public void Send_to_pick_packages_allocated_by_weight_show_on_the_row_and_its_errors_are_worked_out_again()
    {
        // Allocate packages opens its dialog (WPF), so what it does with the packages the server made is read from its IL.
        using var calls = new MethodCalls();
        var row = calls.Type("OMS.ViewModels.EcommerceShippingSchedule.CreateLtlLabelItemViewModel");

        // AllocatePackages must raise "Packages" and must reach RevalidateErrors on the row.
        Assert.True(calls.Raises(row, "AllocatePackages", "Packages"));
        Assert.Contains(("OMS.ViewModels.EcommerceShippingSchedule.CreateLtlLabelItemViewModel", "RevalidateErrors"), calls.Reached(row, "AllocatePackages"));
    }

    [Fact]
    public async Task Complete_production_takes_the_scheduling_ids_once_so_a_later_editor_does_not_read_them()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        // The scheduling ids 4 and 6 are handed in under "InputParameter", and the same dictionary
        // goes to the panel.
        var viewParams = new ViewParams { ["InputParameter"] = new List<long> { 4, 6 } };
        var panel = LaidViewModels.Lay<CompleteProductionPanelViewModel>(viewParams);
        typeof(CompleteProductionPanelViewModel).GetField("_productionSchedulingService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new ProductionSchedulingService(null!, RemoteServiceTests.Client("ShippingJobTests")));

        // The InitData overload taking one object is chosen by its parameter types and invoked
        // with null.
        await (Task)typeof(CompleteProductionPanelViewModel).GetMethod("InitData", BindingFlags.Instance | BindingFlags.NonPublic, [typeof(object)])!.Invoke(panel, [null])!;

        // One request to load by the scheduling ids, after which the key must be gone from the
        // view parameters.
        Assert.EndsWith("/LoadCompleteProductionBySheduleIds", Assert.Single(http.CallLog).Request.Url.Path);
        Assert.False(viewParams.ContainsKey("InputParameter"));
    }

    [Fact]
    public void Make_deposit_searches_the_account_picked_not_the_one_the_chart_list_left()
    {
        // The chart list leaves account 3 in the view parameters.
        var viewParams = new ViewParams { ["InputParameter"] = new ChartOfAccountListItemDto { Id = 3 } };
        var deposit = LaidViewModels.Lay<MakeDepositEditViewModel>(viewParams);
        // InitViewParams is looked up on BaseViewModel, where it is declared, and run so the panel
        // reads account 3 before the user picks.
        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(deposit, null);
        deposit.Filter = new DepositFilter();

        // Picking account 5 must win: the filter searches Id 5, and the key left by the list is
        // gone.
        deposit.SelectedChartOfAccount = new ChartOfAccountShortInfoDto { Id = 5 };
        typeof(AccountTransactionsListViewModel).GetMethod("ApplySearchParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(deposit, null);

        Assert.Equal(5L, deposit.Filter.Id);
        Assert.False(viewParams.ContainsKey("InputParameter"));
    }

    [Fact]
    public void Location_movements_add_items_takes_the_preset_locations_rows_without_a_suggested_destination()
    {
        // "Filter by preset location" on, "Suggest to location" off, the preset location 3: of the rows the search found,
        // the one taken from location 3 comes without the destination the server suggested; the other is not taken.
        var list = LaidViewModels.Lay<LocationMovementListViewModel>();
        // The list gets a tab-list parent before merging.
        list.ParentViewModel = LaidViewModels.Lay<LocationMovementTabListViewModel>();
        var (fromPreset, fromOther) = (new LocationMovementListItemDto { LocationFromId = 3, LocationTo = new InventoryLocationDto { Id = 8 } },
            new LocationMovementListItemDto { LocationFromId = 4, LocationTo = new InventoryLocationDto { Id = 8 } });

        // The taken rows then go into the grid's WPF collection view, which does not load here.
        var error = Record.Exception(() => list.MergeItems([fromPreset, fromOther], false, false, true, 3));

        // Passes when nothing is thrown or only a FileNotFoundException, the failure to load WPF
        // types; any other exception's text is shown.
        Assert.True(error is null or FileNotFoundException, error?.ToString());
        // The row from location 3 loses its suggested destination, and the row from location 4
        // keeps its own.
        Assert.Null(fromPreset.LocationTo);
        Assert.NotNull(fromOther.LocationTo);
    }

    [Fact]
    public void Ship_quick_view_location_tags_show_Add_new_zone_and_Open_history_once_the_quick_view_sets_them()
    {
        var tags = LaidViewModels.Lay<LocationTagsPanelViewModel>();
        var raised = new List<string>();
        tags.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // What the ship order quick view sets after its view has bound the panel.
        tags.AddNewZoneCommand = new AsyncDelegateCommand<object>(_ => Task.FromResult(true));
        // Setting the two commands must raise CanAddNewZone and ShowHistory, the properties the
        // panel exposes for them.
        tags.OpenHistoryCommand = new AsyncDelegateCommand<object>(_ => Task.FromResult(true));

        Assert.Contains(nameof(tags.CanAddNewZone), raised);
        Assert.Contains(nameof(tags.ShowHistory), raised);
    }

    [Fact]
    public async Task Dashboard_Re_push_tracking_info_syncs_the_shipment_to_its_channel_again()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        // Every request gets the reply with Model true.
        http.RespondWith("{\"Model\":true}");
        var panel = LaidViewModels.Lay<ECommerceDetailedPanelViewModel>();
        Set(panel, "_shipOrderService", new ShipOrderService(null!, RemoteServiceTests.Client("ShippingJobTests"), null!, null!, null!));

        // The shipment is passed as a BaseDto with Id 5.
        await panel.RePushTrackingInfoCommand.ExecuteAsync(new BaseDto { Id = 5 });

        // One request to ReSyncToECommerce, whose Ids must be exactly [5].
        var call = Assert.Single(http.CallLog);
        Assert.EndsWith("/ShipOrder/ReSyncToECommerce", call.Request.Url.Path);
        Assert.Equal([5L], JObject.Parse(call.RequestBody)["Ids"]!.Select(x => (long)x));
    }

    [Fact]
    public async Task Ship_order_list_shipping_method_lookup_asks_the_server_for_the_page_scrolled_to()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        // An empty Model list answers the lookup.
        http.RespondWith("{\"Model\":[]}");
        var list = LaidViewModels.Lay<OMS.ViewModels.ShipOrders.List.ShipOrdersListViewModel>();
        Set(list, "_shippingMethodService", new OMS.Remote.Services.Dictionaries.ShippingMethodService(RemoteServiceTests.Client("ShippingJobTests")));

        // Record.ExceptionAsync keeps a failure after the request from ending the test before the
        // request body is checked.
        await Record.ExceptionAsync(() => (Task<bool>)typeof(OMS.ViewModels.ShipOrders.List.ShipOrdersListViewModel)
            .GetMethod("SearchShippingMethodsByName", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(list, new object[] { new OMS.Domain.Models.Filter.SearchFilterModel { Search = "Gr", Skip = 50, Take = 50 } })!);

        // Skip 50 and Take 50 is the second page of 50 results, as the filter asked.
        var body = JObject.Parse(Assert.Single(http.CallLog).RequestBody);
        Assert.True((int?)body["Skip"] == 50 && (int?)body["Take"] == 50, $"the second page was asked as {body}");
    }

    [Fact]
    public void Reserve_inventory_Use_in_stock_marks_the_rows_in_stock()
    {
        var reserve = LaidViewModels.Lay<ScheduleReserveInventoryViewModel>();
        var row = LaidViewModels.Lay<ScheduleItemBillOfMaterialInfoViewModel>();
        row.Model = new ScheduleItemBillOfMaterialInfoDto();
        // The reserve panel's item list holds the one row.
        Set(reserve, "_items", new ObservableRangeCollection<ScheduleItemBillOfMaterialInfoViewModel>(new[] { row }));

        // After Use in stock runs, that row must be marked InStock.
        reserve.UseInStockCommand.Execute(null);

        Assert.Equal(InventoryAvailabilityType.InStock, row.InventoryAvailability);
    }

    /// <summary>
    /// The add store dialog's Apply waits for its required warehouse, which the result hands the markered request row.
    /// </summary>
    [Fact]
    public void Markered_request_add_store_cannot_be_applied_without_a_warehouse()
    {
        // Apply's command takes the dialog (BaseDialogContent), which loads WPF here, so its check's IL is read.
        using var calls = new MethodCalls();
        // CanApply must reach ValidationViewModel's HasErrors getter, so a missing warehouse
        // blocks Apply.
        Assert.Contains(("OMS.ViewModels.Core.Base.ValidationViewModel", "get_HasErrors"),
            calls.Reached(calls.Type("OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.ProductionMarkeredRequestAddStoreDialogViewModel"), "CanApply"));
    }

    /// <summary>
    /// Uses the object's runtime type, so a private field declared on a base class is not found;
    /// tests that need one look it up on the base type themselves.
    /// </summary>
    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
}
