using System.Collections.ObjectModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Text.RegularExpressions;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using OMS.Core.Base.Events;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.RelatedItem;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Discount.Managers;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Providers.Cache;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.ViewModels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Models;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The sale order's jobs whose view models run here.
/// </summary>
public class SaleOrderJobTests
{
    /// <summary>
    /// "Price &amp; Discount": a typed percent works out the discount amount that Apply sends, through the dialog's discount
    /// manager (15 % of 200 is 30).
    /// </summary>
    [Fact]
    public void DiscountPrice_TypedPercentWorksOutTheAmount()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields the setter uses are laid as the
        // constructor and the view parameters lay them.
        var dialog = LaidViewModels.Lay<DiscountPriceViewModel>();
        typeof(DiscountPriceViewModel).GetField("_discountManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new DiscountManager());
        typeof(DiscountPriceViewModel).GetField("_originalAmount", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, 200m);

        dialog.Percent = 15m;

        Assert.Equal(30m, dialog.Amount);
    }

    /// <summary>
    /// Popular items: a new sale order takes the saved items and customer from the view parameters and removes them, so the
    /// next new sale order does not add them again.
    /// </summary>
    [Fact]
    public void PopularItems_ANewSaleOrderTakesThemOnce()
    {
        var viewParams = new ViewParams { ["InputParameter"] = new CustomerShortDto { Id = 3 }, ["PopularItems"] = new List<ShortAddSaleOrderItemModel> { new() } };
        var order = LaidViewModels.Lay<SaleOrderViewModel>(viewParams);

        typeof(SaleOrderViewModel).GetMethod("InitViewParamsInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(order, null);

        Assert.Single(order.InitPopularItems);
        Assert.False(viewParams.ContainsKey("PopularItems"));
        Assert.False(viewParams.ContainsKey("InputParameter"));
    }

    /// <summary>
    /// Split comparison: a customer picked on a row reaches the row's CustomerId, which the split sends; a saved draft goes
    /// onto the sale order as the comparison's own draft (the order's split draft stays empty), and a completed split clears it.
    /// </summary>
    [Fact]
    public void SplitComparison_APickedCustomerReachesTheRowAndASavedDraftTheOrder()
    {
        var row = LaidViewModels.Lay<SplitSaleOrderComparisonCustomerViewModel>();
        row.Model = new SplitSoComparisonDetailedPanelCustomerModel { ShipDate = DateTime.Today };

        row.Customer = new CustomerShortDto { Id = 7, Name = "Acme", AdditionalInfo = new CustomerListAdditionalInfoDto() };

        Assert.Equal(7L, row.CustomerId);

        var viewParams = new ViewParams { ["SplitOrderDraftJson"] = "[{}]" };
        var document = LaidViewModels.Lay<SaleOrderDocumentViewModel>(viewParams);
        var order = LaidViewModels.Lay<SaleOrderViewModel>(viewParams);
        typeof(SaleOrderDocumentViewModel).GetField("_saleOrder", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(document, order);

        typeof(SaleOrderDocumentViewModel).GetMethod("SplitSaleOrderComparison_Saved", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(document, [null, EventArgs.Empty]);

        Assert.Equal("[{}]", order.SplitComparisonDraftJson);
        Assert.Null(order.SplitOrderDraftJson);
        Assert.False(viewParams.ContainsKey("SplitOrderDraftJson"));

        viewParams["SplitOrderResult"] = new object();
        typeof(SaleOrderDocumentViewModel).GetMethod("SplitSaleOrderComparison_Saved", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(document, [null, EventArgs.Empty]);

        Assert.Null(order.SplitComparisonDraftJson);
    }

    /// <summary>
    /// Split comparison, Items tab: the totals over the customers' lines show on each line as allocated and remaining (4 of
    /// 10 leaves 6), and the remaining qty is raised with them.
    /// </summary>
    [Fact]
    public void SplitComparison_TotalsRaiseEachLinesRemainingQty()
    {
        var line = LaidViewModels.Lay<SplitSaleOrderComparisonItemViewModel>();
        line.Model = new SplitSaleOrderComparisonItemModel { Qty = 10m, SaleOrderItemId = 4 };
        var customer = LaidViewModels.Lay<SplitSaleOrderComparisonCustomerViewModel>();
        var customerLine = LaidViewModels.Lay<SplitSaleOrderComparisonCustomerItemViewModel>();
        customerLine.Model = new SplitSoComparisonCustomerItemDetailedPanelModel { SaleOrderItemId = 4, Qty = 4m };
        customer.Items = new([customerLine]);
        var comparison = LaidViewModels.Lay<SplitSaleOrderComparisonViewModel>();
        comparison.Items = new([line]);
        comparison.Customers = new([customer]);
        var raised = new List<string>();
        line.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        comparison.TotalUpdated();

        Assert.Equal(6m, line.RemainingQty);
        Assert.Contains(nameof(line.RemainingQty), raised);
    }

    /// <summary>
    /// A new sale order opens on its window's first tab (Info), where the customer can be changed and the order's buttons
    /// show: the tab the document's constructor starts it on is that tab's value.
    /// </summary>
    [Fact]
    public void NewSaleOrder_OpensOnTheWindowsFirstTab()
    {
        var window = MainMenuTests.SourceFiles(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS"), "SaleOrderDocumentWindow.xaml").Single();
        var first = Regex.Match(File.ReadAllText(window), @"<TabItem [^>]*Tag=""\{x:Static coreEnums:OrderEditTabMenu\.(\w+)\}""").Groups[1].Value;
        using var calls = new MethodCalls();
        var stored = calls.Named(calls.Type("OMS.ViewModels.SaleOrder.SaleOrderDocumentViewModel"), ".ctor")
            .SelectMany(constructor => calls.Walk(constructor, (code, token, _) => calls.Constant(code, token), []))
            .Where(i => i.Code == OpCodes.Stfld && calls.Reader.GetString(calls.Reader.GetFieldDefinition((FieldDefinitionHandle)MetadataTokens.EntityHandle(i.Token)).Name) == "_selectedTabMenu")
            .Select(i => i.Popped[1]).SingleOrDefault() ?? 0L;

        Assert.Equal((long)Enum.Parse<OrderEditTabMenu>(first), stored);
    }

    /// <summary>
    /// Compare prices: each linked purchase order / vendor quote badge (RoundInfoControl, whose code-behind draws it from
    /// the quote request info it is handed) is placed over a vendor item's info and opens that item's related order.
    /// </summary>
    [Fact]
    public void ComparePrices_EachBadgeShowsAVendorItemsLinkedOrders()
    {
        var badges = MainMenuTests.SourceFiles(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS"), "*.xaml")
            .SelectMany(view => Regex.Matches(File.ReadAllText(view), @"<\w+:RoundInfoControl [^>]*>").Select(badge => badge.Value)).ToList();

        Assert.NotEmpty(badges);
        Assert.All(badges, badge => Assert.Matches(@"CommonQuoteRequestInfo=""\{Binding QuoteRequestInfoModel\}"" ClickCommand=""\{Binding OpenRelatedOrderCommand\}""", badge));
    }

    /// <summary>
    /// Cost tab "Estimated cost details": the panel takes the cost row's line as the row hands it and shows its estimated cost
    /// and expense (12 + 3), which its Save hands back.
    /// </summary>
    [Fact]
    public async Task EstimatedCostDetails_ThePanelTakesTheCostRowsLine()
    {
        var panel = LaidViewModels.Lay<SaleOrderEstimatedCostItemsDetailedPanelViewModel>();
        panel.Model = new SaleOrderItemCostDetailsModel();

        await (Task)typeof(SaleOrderEstimatedCostItemsDetailedPanelViewModel).GetMethod("InitData", BindingFlags.Instance | BindingFlags.NonPublic, [typeof(object)])!
            .Invoke(panel, [new SaleOrderProfitAndLossItemModel { EstimateCost = 12m, EstimatedExpenseAmount = 3m }])!;

        Assert.Equal(15m, panel.TotalEstimatedCost);
    }

    /// <summary>
    /// Receipt line "Open item warehouse info": a qty typed in a sale order's group is checked against the sale order's qty
    /// (2 + 3 of 5 pass, 2 + 4 do not), so Save cannot write locations that add up to more than the sale order takes.
    /// </summary>
    [Fact]
    public void ItemWarehouseInfo_ATypedQtyChecksItsSaleOrderGroup()
    {
        var group = LaidViewModels.Lay<ItemReceiptItemWarehouseInfoGroupItemViewModel>();
        var rows = new[] { LaidViewModels.Lay<ItemReceiptItemWarehouseInfoItemViewModel>(), LaidViewModels.Lay<ItemReceiptItemWarehouseInfoItemViewModel>() };
        foreach (var row in rows)
        {
            row.Model = new ItemReceiptItemLocationInfoModel();
            row.ParentGroup = group;
        }
        group.SaleOrder = new SaleOrderCustomerShortDto { Id = 1 };
        group.SaleOrderQty = 5m;
        group.Items = new ObservableCollection<ItemReceiptItemWarehouseInfoItemViewModel>(rows);

        rows[0].Qty = 2m;
        rows[1].Qty = 3m;
        Assert.All(rows, x => Assert.True(x.QtyValid));

        rows[1].Qty = 4m;
        Assert.All(rows, x => Assert.False(x.QtyValid));
    }

    /// <summary>
    /// Additional items panel, Save on the Related items tab hands back the rows given an added qty.
    /// </summary>
    [Fact]
    public async Task AdditionalItems_SaveHandsBackTheRelatedRowsGivenAQty()
    {
        var panel = LaidViewModels.Lay<SaleOrderAdditionalItemInfoViewModel>();
        typeof(SaleOrderAdditionalItemInfoViewModel).GetField("<SavePopup>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new OMS.Shared.Common.Weak.FastSmartWeakEvent<EventHandler<GenericEventArgs<SaleOrderAdditionalInfoOutputModel>>>());
        typeof(SaleOrderAdditionalItemInfoViewModel).GetField("_relatedItems", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(panel,
            new ObservableCollection<ItemRelatedItemDisplayModel> { new(new ItemRelatedItemDisplayDto { Id = 5 }) { AddedQty = 2m }, new(new ItemRelatedItemDisplayDto { Id = 6 }) });
        SaleOrderAdditionalInfoOutputModel handed = null;
        EventHandler<GenericEventArgs<SaleOrderAdditionalInfoOutputModel>> handler = (_, e) => handed = e.EventData;
        panel.SavePopup.Add(handler);

        panel.SelectedTab = SOItemAdditionalInfoTabs.RelatedItems;
        await (Task)typeof(SaleOrderAdditionalItemInfoViewModel).GetMethod("Save", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(panel, null)!;

        var item = Assert.Single(handed.SelectedRelatedItems);
        Assert.Equal((5L, 2m), (item.Id, item.Qty));
    }

    /// <summary>
    /// The account lock banner's Details toggle shows its fields and names what it does next (Hide details).
    /// </summary>
    [Fact]
    public void AccountLockBanner_DetailsToggleRaisesWhatTheViewShows()
    {
        var banner = new AccountLockBannerViewModel();
        var raised = new List<string>();
        banner.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        banner.ToggleDetailsCommand.Execute(null);

        Assert.True(banner.EffectiveExpanded);
        Assert.Contains(nameof(banner.EffectiveExpanded), raised);
        Assert.Contains(nameof(banner.DetailsToggleLabel), raised);
    }

    /// <summary>
    /// Contract lock: the load that the order's start runs takes the loaded lines as the baseline the line changes are
    /// measured against (with none, every line of a locked order counts as changed and blocks a save without edit
    /// rights). The lines are read through an ICollectionView, which needs WPF, so the start is followed in OMS.dll's IL.
    /// </summary>
    [Fact]
    public void ContractLock_TheLoadTheStartRunsTakesTheLinesBaseline()
    {
        using var calls = new MethodCalls();
        var order = typeof(SaleOrderViewModel).FullName!;
        Assert.Contains((order, "LoadContractLockState"), calls.Reached(calls.Type("OMS.ViewModels.SaleOrder.Managers.SaleOrderInitManager"), "Init"));
        Assert.Contains((order, "CaptureContractLockBaselineLines"), calls.Reached(calls.Type(order), "LoadContractLockState"));
    }

    /// <summary>
    /// A completed, closed or invoiced sale order can no longer be changed (no new lines, no paste), while an order in
    /// process still can.
    /// </summary>
    [Fact]
    public void CanUpdate_AFinishedOrderIsLockedAndAnOrderInProcessIsNot()
    {
        var order = LaidViewModels.Lay<SaleOrderViewModel>();
        var model = typeof(EditViewModel<SaleOrderModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!;

        model.SetValue(order, new SaleOrderModel { Status = SaleOrderStatus.Completed });
        Assert.False(order.CanUpdate, "a completed order reports it can be updated");

        model.SetValue(order, new SaleOrderModel { Status = SaleOrderStatus.InProcess });
        Assert.True(order.CanUpdate, "an order in process reports it cannot be updated");
    }

    /// <summary>
    /// "New linked order": when the server refuses to make the linked order, the order screen does not stay busy.
    /// </summary>
    [Fact]
    public async Task NewLinkedOrder_AFailedServerCallDoesNotLeaveTheScreenBusy()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        http.RespondWith("refused", 400);
        var service = new SaleOrderService(null!, null!, null!, RemoteServiceTests.Client("SaleOrderJobTests"), null!, null!, null!, new RemoteServiceTests.Online(), null!, null!);
        var settings = new MemoryCacheProvider<CompanySettingsDto>();
        settings.Set("company_settings", new CompanySettingsDto());
        var command = new InitNewSaleOrderCommand(service, new CompanySettingsProvider(null!, settings, null!, null!, null!));
        var order = LaidViewModels.Lay<SaleOrderViewModel>();
        order.SplitSaleOrderCopyModel = new SplitSaleOrderCopyModel { Model = new SaleOrderModel { Id = 5 }, SaleOrderSplitModeType = SaleOrderSplitModeType.LinkedNonSplit };

        var done = await command.ExecuteAsync(order);

        Assert.False(done);
        Assert.Contains(http.CallLog, c => c.Request.Url.Path.EndsWith("/GetNewLinkedSaleOrder"));
        Assert.False(order.IsDataLoading, "the order screen stays busy after the linked order call failed");
    }

    /// <summary>
    /// A group's discount counts only its lines that are not void, as its amounts do (5 of an open line; the void line's 3 is
    /// left out).
    /// </summary>
    [Fact]
    public void GroupDiscount_AVoidLineIsNotCounted()
    {
        var model = typeof(EditViewModel<SaleOrderItemModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!;
        SaleOrderGroupSubItemViewModel Line(SaleOrderItemStatus status, decimal discount)
        {
            var line = LaidViewModels.Lay<SaleOrderGroupSubItemViewModel>();
            model.SetValue(line, new SaleOrderItemModel { Status = status, DiscountAmount = discount });
            return line;
        }
        var group = LaidViewModels.Lay<SaleOrderGroupItemViewModel>();
        group.GroupItems = [Line(SaleOrderItemStatus.Open, 5m), Line(SaleOrderItemStatus.Void, 3m)];

        Assert.Equal(5m, group.CalculateChildDiscountAmount());
    }

    /// <summary>
    /// Customer items panel, item summary list: "Select all" ticks every row.
    /// </summary>
    [Fact]
    public void ItemSummary_SelectAllTicksEveryRow()
    {
        var list = LaidViewModels.Lay<CustomerItemSummaryListViewModel>();
        CustomerItemSummaryListItemViewModel[] rows = [LaidViewModels.Lay<CustomerItemSummaryListItemViewModel>(), LaidViewModels.Lay<CustomerItemSummaryListItemViewModel>()];
        typeof(CustomerItemSummaryListViewModel).BaseType!.GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, new OMS.Utils.ObservableRangeCollection<CustomerItemSummaryListItemViewModel>(rows));

        list.SelectAllCommand.Execute();

        Assert.All(rows, row => Assert.True(row.Selected, "a row stays unticked after Select all"));
        Assert.True(list.SelectedAll, "Select all does not show as selected");
    }

    private sealed class RecurringSchedule : OMS.Shared.Common.Helpers.Interfaces.IRecurringOrderScheduleData
    {
        public DateTime? StartDate { get; init; }
        public DateTime? StopDate { get; init; }
        public RecurringOrderFrequency Frequency { get; init; }
        public IEnumerable<OMS.Shared.Common.Enums.CustomDayOfWeek> SelectedDaysOfWeek { get; init; }
        public RecurringMonthDayType MonthDayType { get; init; }
        public int MonthDay { get; init; }
        public TimeSpan? TimeOfDay { get; init; }
    }

    /// <summary>
    /// Recurring sale order, biweekly on Mondays from Monday 6 January 2025: three weeks later the
    /// next run skips the odd week.
    /// </summary>
    [Fact]
    public void RecurringOrder_BiweeklyNextRunSkipsTheOddWeek()
    {
        var schedule = new RecurringSchedule
        {
            StartDate = new DateTime(2025, 1, 6),
            Frequency = RecurringOrderFrequency.Biweekly,
            SelectedDaysOfWeek = [OMS.Shared.Common.Enums.CustomDayOfWeek.Monday],
        };

        var next = OMS.Shared.Common.Helpers.RecurringOrderScheduleHelper.CalculateNextRunDate(schedule, new DateTime(2025, 1, 21));

        Assert.True(next == new DateTime(2025, 2, 3), $"next biweekly run is {next:yyyy-MM-dd}, not 2025-02-03 (week 4 from the start)");
    }
}
