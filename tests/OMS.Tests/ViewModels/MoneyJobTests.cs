using System.Reflection;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.CashRegister.Services;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Managers;
using OMS.ViewModels;
using OMS.ViewModels.CashRegister.PayoutDetails;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.Dialogs;
using OMS.ViewModels.Core.Base.Enums;
using OMS.Utils;
using OMS.Domain.Models.Deposit;
using OMS.Core.Providers;
using OMS.Remote.Mappers;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Providers.Cache;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Models.VendorCredit;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Invoice.BulkPayments;
using OMS.ViewModels.Deposit.QuickView;
using OMS.ViewModels.Payments.SaleOrderPayments;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.VendorCredit.Edit;
using OMS.ViewModels.VendorCredit.Edit.Managers;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Filter.Payments;
using OMS.Remote.Services.Payment;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Money jobs: the split bill dialog takes a typed quantity, a row within its line's quantity becoming valid and saying
/// so; the dashboard's customer pick reaches what its loaders send and Clear filter drops it, and its Sales by rep tab,
/// point of sale stores and Not reserved list take what they show. The constructors' parameter types need WPF, which
/// does not load here; the fields each path uses are laid as the constructor and the start lay them.
/// </summary>
public class MoneyJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public MoneyJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public void SplitBillRow_TypedQuantityMakesTheRowValidAndRaisesIt()
    {
        var row = new SplitBillRowViewModel { MaxQty = 3m };
        var raised = new List<string>();
        row.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        row.SplitQty = 2.5m;

        Assert.True(row.IsValid);
        Assert.Contains(nameof(row.SplitQty), raised);
        Assert.Contains(nameof(row.IsValid), raised);

        row.SplitQty = 3.5m;

        Assert.False(row.IsValid);
    }

    [Fact]
    public async Task Dashboard_APickedCustomerGoesIntoTheLoadsAndClearFilterDropsIt()
    {
        var dashboard = LaidViewModels.Lay<DashboardViewModel>();
        Set(dashboard, "_presetSubCustomersOnReportsCommand", new PresetSubCustomersOnReportsCommand(null!));
        Set(dashboard, "_reportService", new ReportDataSourceService(RemoteServiceTests.Client("MoneyJobTests"), null!));
        Set(dashboard, "_settings", new CompanySettingsDto());
        _http.RespondWith("{}");

        dashboard.SelectedCustomer = new CustomerShortDto { Id = 9 };

        Assert.Equal([9L], dashboard.CustomerIds);
        await (Task)typeof(DashboardViewModel).GetMethod("LoadARSummaryReportTotalsAsync", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null)!;
        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/LoadARSummaryReportTotals", call.Request.Url.Path);
        Assert.Equal([9L], JObject.Parse(call.RequestBody)["CustomerIds"]!.Select(x => (long)x));

        typeof(DashboardViewModel).GetMethod("ClearFilter", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null);

        Assert.Null(dashboard.SelectedCustomer);
        Assert.Null(dashboard.CustomerIds);
    }

    /// <summary>
    /// Search on the dashboard's Sales by rep tab loads that tab: the tab's value (read from the window) is the one Search
    /// tests, so the sales rep loader asks the server for the reps.
    /// </summary>
    [Fact]
    public async Task Dashboard_SearchOnTheSalesByRepTabLoadsTheReps()
    {
        var window = File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS/UserControls/Dashboard/DashboardWindow.xaml"));
        var tab = Enum.Parse<DashboardTabMenu>(Regex.Match(window, @"Header=""Sales by rep"" Tag=""\{x:Static coreEnums:DashboardTabMenu\.(\w+)\}""").Groups[1].Value);
        var dashboard = LaidViewModels.Lay<DashboardViewModel>();
        typeof(DashboardViewModel).GetMethod("InitializeTabState", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null);
        Set(dashboard, "_selectedTab", tab);
        Set(dashboard, "_salesRepService", new SalesRepresentativeService(RemoteServiceTests.Client("MoneyJobTests"), new OfflineManager(new Messenger()), null!));
        _http.RespondWith("{\"List\":[]}");

        // The loader goes on to the current user's rep, which is not laid here.
        await Record.ExceptionAsync(() => (Task)typeof(DashboardViewModel).GetMethod("Search", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null)!);

        Assert.Contains(_http.CallLog, call => call.Request.Url.Path.EndsWith("/SalesRepresentative/Search"));
    }

    /// <summary>
    /// Choosing the point of sale tab, then Sales by rep, then point of sale again loads each tab once: each tab's loaded
    /// flag is its own. The loaders go on to the container and helpers, which are not laid here.
    /// </summary>
    [Fact]
    public async Task Dashboard_TwoTabsChosenInTurnLoadEachOnce()
    {
        var dashboard = LaidViewModels.Lay<DashboardViewModel>();
        typeof(DashboardViewModel).GetMethod("InitializeTabState", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null);
        Set(dashboard, "_securityManager", new SecurityManager { CurrentUser = new CurrentUserModel { Roles = [] } });
        Set(dashboard, "_warehouseService", new WarehouseService(RemoteServiceTests.Client("MoneyJobTests"), new OfflineManager(new Messenger()), null!, null!));
        Set(dashboard, "_salesRepService", new SalesRepresentativeService(RemoteServiceTests.Client("MoneyJobTests"), new OfflineManager(new Messenger()), null!));
        _http.RespondWith("{}").RespondWith("{\"List\":[]}").RespondWith("{\"List\":[]}");

        foreach (var tab in new[] { DashboardTabMenu.PosSales, DashboardTabMenu.SalesByRep, DashboardTabMenu.PosSales })
        {
            Set(dashboard, "_selectedTab", tab);
            await Record.ExceptionAsync(() => (Task)typeof(DashboardViewModel).GetMethod("ChangeTab", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null)!);
        }

        Assert.Single(_http.CallLog, call => call.Request.Url.Path.EndsWith("/GetDefaultByUser"));
        Assert.Single(_http.CallLog, call => call.Request.Url.Path.EndsWith("/SalesRepresentative/Search"));
    }

    /// <summary>
    /// Point of sale tab: the stores box lists every entry the selection holds, the "All" block's entry too, so a tick there
    /// changes the entry it shows.
    /// </summary>
    [Fact]
    public async Task Dashboard_ThePosStoresBoxListsEachSelectedEntry()
    {
        var dashboard = LaidViewModels.Lay<DashboardViewModel>();
        typeof(DashboardViewModel).GetMethod("InitializeTabState", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null);
        dashboard.CanViewOtherStoresOnPosSales = true;
        Set(dashboard, "_warehouseService", new WarehouseService(RemoteServiceTests.Client("MoneyJobTests"), new OfflineManager(new Messenger()), null!, null!));
        Set(dashboard, "_layoutManagerService", new LayoutManagerService<IList<long>>(RemoteServiceTests.Client("MoneyJobTests")));
        _http.RespondWith("{\"Model\":null}").RespondWith("{\"List\":[{\"Id\":3,\"Name\":\"East\"},{\"Id\":5,\"Name\":\"West\"}]}").RespondWith("{\"Model\":null}");

        // The blocks are made next, through the container, which is not laid here.
        await Record.ExceptionAsync(() => (Task)typeof(DashboardViewModel).GetMethod("LoadPosData", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dashboard, null)!);

        Assert.Equal(3, dashboard.SelectedWarehouses.Count);
        Assert.All(dashboard.SelectedWarehouses, store => Assert.Contains(store, dashboard.Warehouses));
    }

    /// <summary>
    /// "Not reserved" opens the sale order list on a tab that keeps each status it asks for: a tab with statuses of its own
    /// lists only those, one with none (Active) sends no status and lists them all.
    /// </summary>
    [Fact]
    public void Dashboard_NotReservedOpensATabThatListsEachStatusItAsksFor()
    {
        var viewParams = new ViewParams();
        var block = LaidViewModels.Lay<DashboardBlockViewModel>();
        block.ParentViewModel = LaidViewModels.Lay<DashboardViewModel>(viewParams);
        SaleOrderStatus[] statuses = [SaleOrderStatus.ReadyToProcess, SaleOrderStatus.InProcess, SaleOrderStatus.ReadyToShip];

        // The list opens through the navigation, which is not laid here, once the parameters are written.
        Record.Exception(() => typeof(DashboardBlockViewModel).GetMethod("OpenSaleOrderNotReservedList", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(block, [statuses]));

        var listed = viewParams.Get<SaleOrderListTab>("SelectedTab").GetAvailableStatuses();
        Assert.All(statuses, status => Assert.True(listed.Count == 0 || listed.Contains(status), $"{status} is not listed"));
    }

    [Fact]
    public void Overpayment_TheChoicesThatThePendingOverpaymentAllowsReachItsButtons()
    {
        // The overpayment's start works out which choices it allows (CheckOverPaymentActions), then shows the control: the
        // buttons were drawn before, so each flag they are enabled by is raised. Here change may be given (the new cash and
        // checks cover the overpayment, none with credit as the sole tender), a check refund made and the invoices paid; no card
        // refund, with no card.
        var panel = LaidViewModels.Lay<PaymentPanelWithOverpaidViewModel>();
        var payment = LaidViewModels.Lay<PaymentViewModel>();
        (payment.Cash, payment.Checks, payment.Cards, payment.CreditIsSoleTender) = ([], [], [], true);
        panel.PaymentViewModel = payment;
        var raised = new List<string>();
        panel.PropertyChanged += (_, e) => raised.Add(e.PropertyName!);

        typeof(PaymentPanelWithOverpaidViewModel).GetMethod("CheckOverPaymentActions", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(panel, [true, true, true]);

        Assert.Equal((true, true, false, true), (panel.CanGiveChange, panel.CanRefund, panel.CanCardRefund, panel.CanPayInvoices));
        Assert.Empty(new[] { "CanGiveChange", "CanRefund", "CanCardRefund", "CanPayInvoices" }.Except(raised));

        // A choice answers the pending overpayment and hides the control.
        var pending = typeof(PaymentPanelWithOverpaidViewModel).GetField("_overpaymentTaskCompletionSource", BindingFlags.Instance | BindingFlags.NonPublic)!;
        pending.SetValue(panel, Activator.CreateInstance(pending.FieldType));
        panel.CancelOverpaymentCommand.Execute(null);

        Assert.Contains("ShowOverpaymentDialog", raised);
    }

    /// <summary>
    /// Receive payment: the header's Payment and Memo read the payment panel's tenders without adding parts to it, so on a new
    /// payment the panel's Add cash and Charge payment meet only the parts the user adds.
    /// </summary>
    [Fact]
    public void ReceivePayment_ReadingTheHeaderAddsNoPartToThePayment()
    {
        var receive = LaidViewModels.Lay<InvoiceBulkPaymentsViewModel>();
        var payment = LaidViewModels.Lay<PaymentViewModel>();
        (payment.Cash, payment.Checks, payment.Cards) = ([], [], []);
        var panel = LaidViewModels.Lay<PaymentPanelWithOverpaidViewModel>();
        panel.PaymentViewModel = payment;
        receive.PaymentPanel = panel;

        Assert.Equal(0m, receive.Payment);
        Assert.Null(receive.Description);
        Assert.Empty(payment.Cash.Cast<object>().Concat(payment.Checks).Concat(payment.Cards));
    }

    /// <summary>
    /// Receive payment: a row selected after the typed write-off was spread takes only what is left of it, so the panel's
    /// write-off stays what the user typed.
    /// </summary>
    [Fact]
    public void ReceivePayment_ARowSelectedLaterTakesOnlyTheWriteOffLeft()
    {
        var receive = LaidViewModels.Lay<InvoiceBulkPaymentsViewModel>();
        var payment = LaidViewModels.Lay<PaymentViewModel>();
        var panel = LaidViewModels.Lay<PaymentPanelWithOverpaidViewModel>();
        panel.PaymentViewModel = payment;
        receive.PaymentPanel = panel;
        payment.WriteOffAmount = 50m;
        var rows = new decimal?[] { 50m, null }.Select(writeOff =>
        {
            var row = LaidViewModels.Lay<InvoiceBulkPaymentsItemViewModel>();
            row.ParentViewModel = receive;
            row.Model = new OrderForPaymentDto { OpenBalance = 100m, WriteOffAmount = writeOff };
            row.SetSelection(true);
            return row;
        }).ToList();
        for (var type = receive.GetType(); type != null; type = type.BaseType)
            type.GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                ?.SetValue(receive, new ObservableRangeCollection<InvoiceBulkPaymentsItemViewModel>(rows));

        receive.RecalculateWriteOffForItemsIfNeeded();

        Assert.Equal(0m, rows[1].WriteOffAmount);
        Assert.Equal(50m, payment.WriteOffAmount);
    }

    /// <summary>Receive payment: a search whose load fails leaves the list free, so the next search loads the invoices again.</summary>
    [Fact]
    public async Task ReceivePayment_ASearchAfterAFailedLoadLoadsAgain()
    {
        var receive = LaidViewModels.Lay<InvoiceBulkPaymentsViewModel>();
        Set(receive, "_selectedCustomer", new CustomerShortDto { Id = 3 });
        foreach (var (field, value) in new (string, object)[]
                 {
                     ("_filter", new OrderForPaymentFilter()), ("<CanLoad>k__BackingField", true),
                     ("Service", new PaymentService(null!, null!, RemoteServiceTests.Client("MoneyJobTests"), null!)),
                     ("<Items>k__BackingField", new ObservableRangeCollection<InvoiceBulkPaymentsItemViewModel>()),
                 })
            for (var type = receive.GetType(); type != null; type = type.BaseType)
                type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(receive, value);
        _http.RespondWith(status: 500).RespondWith(status: 500);
        var load = typeof(InvoiceBulkPaymentsViewModel).GetMethod("LoadInternal", BindingFlags.Instance | BindingFlags.NonPublic)!;

        await Record.ExceptionAsync(() => (Task)load.Invoke(receive, [false, true, false])!);
        await Record.ExceptionAsync(() => (Task)load.Invoke(receive, [false, true, false])!);

        Assert.Equal(2, _http.CallLog.Count(call => call.Request.Url.Path.EndsWith("/SearchOrdersForPayment")));
    }

    [Fact]
    public async Task VendorCredit_AReloadPutsTheCreditsLinesIntoTheRowsTheGridHolds()
    {
        // Save draft, quick save and e-mail reload the credit (RefreshInternal): the rows the grid binds (Items) are cleared, and
        // the start fills them again. It is followed up to the lines: the blank expense row next is made by the container.
        var credit = LaidViewModels.Lay<VendorCreditViewModel>();
        var rows = new GridRows();
        credit.OrderItems = rows;
        var manager = (VendorCreditInitManager)RuntimeHelpers.GetUninitializedObject(typeof(VendorCreditInitManager));
        var settings = new MemoryCacheProvider<CompanySettingsDto>();
        settings.Set("company_settings", new CompanySettingsDto());
        Set(manager, "_companySettingsProvider", new CompanySettingsProvider(null!, settings, null!, null!, null!));
        Set(manager, "_customFieldService", new CustomFieldService(RemoteServiceTests.Client("MoneyJobTests")));
        Set(manager, "_customDictionaryService", new CustomDictionaryService(RemoteServiceTests.Client("MoneyJobTests")));
        _http.RespondWith("{\"List\":[]}").RespondWith("{\"List\":[]}");

        await Record.ExceptionAsync(() => manager.Init(credit, null));

        Assert.Same(rows, credit.Items);
        Assert.Equal(1, rows.Added);
    }

    [Fact]
    public void VendorCredit_AGroupRowKeepsItsQuantityPerHeaderUnit()
    {
        // A row of 6 under a header of 3 is 2 per header unit; the header's next quantity multiplies that (3 -> 4 gives 8).
        var header = LaidViewModels.Lay<VendorCreditGroupItemViewModel>();
        typeof(EditViewModel<VendorCreditItemModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(header, new VendorCreditItemModel { Qty = 3 });
        header.GroupItems = new List<VendorCreditGroupSubItemViewModel>();
        var row = LaidViewModels.Lay<VendorCreditGroupSubItemViewModel>();
        typeof(EditViewModel<VendorCreditItemModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(row, new VendorCreditItemModel { Qty = 6 });
        row.HeaderItem = header;

        // The credit's total, refreshed last, needs the whole editor, which is not laid here.
        var error = Record.Exception(() => typeof(VendorCreditGroupSubItemViewModel).GetMethod("UpdateGroupInfo", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(row, null));

        Assert.True(row.OrderedInGroup == 2, $"per header unit: {row.OrderedInGroup}; {error?.InnerException}");
    }

    /// <summary>The grid's rows, counting the batches added to them (a credit's lines are made by the container, which needs WPF).</summary>
    private class GridRows : ObservableRangeCollection<VendorCreditItemViewModel>
    {
        public int Added { get; private set; }

        protected override void ProcessRange(System.Collections.IEnumerable collection, ProcessRangeAction action, int index = 0)
        {
            Added += action == ProcessRangeAction.Add ? 1 : 0;
            base.ProcessRange(collection, action, index);
        }
    }

    [Fact]
    public async Task DepositPanel_DeleteDepositItemDropsTheTickedRowAndSaveSendsTheRowsLeft()
    {
        var panel = LaidViewModels.Lay<DepositEditViewPanelViewModel>();
        var client = RemoteServiceTests.Client("MoneyJobTests");
        Set(panel, "_depositService", new DepositService(client, client, new DepositMapper()));
        var deposit = new DepositModel { Id = 4, Number = "D-4" };
        typeof(DetailedPanelViewModel<DepositModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(panel, deposit);
        var opened = new List<object[]>();
        var rows = new[] { 1L, 2L, 3L }.Select(id =>
        {
            var row = LaidViewModels.Lay<DepositEditItemViewPanelViewModel>();
            typeof(EditViewModel<DepositItemModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(row, new DepositItemModel { Id = id, Amount = id, VendorId = id + 10 });
            Set(row, "_transactionNavigationHelper", DimensionListJobTests.Recorder.Of<ITransactionNavigationHelper>(Task.CompletedTask, opened));
            row.ParentViewModel = panel;
            return row;
        }).ToList();
        Set(panel, "_items", new DepositRows(rows));
        // The start copies the loaded lines into the model.
        deposit.Items = rows.Select(row => row.Model).ToList();

        // A row's vendor opens from the row itself: the line carries its vendor's id only.
        rows[0].OpenVendorEditFromListCommand.Execute(null);
        Assert.Equal(new object[] { BusinessObjectType.Vendor, 11L, null!, null! }, Assert.Single(opened));

        rows[1].Selected = true;
        panel.DeleteDepositItemCommand.Execute(null);

        Assert.Equal([1L, 3L], panel.Items.Select(x => x.Model.Id!.Value));
        Assert.Equal(4m, panel.TotalAmount);

        _http.RespondWith("{\"Model\":true}").RespondWith("{\"Model\":true}");
        var error = await Record.ExceptionAsync(() => (Task)typeof(DepositEditViewPanelViewModel).GetMethod("Save", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(panel, null)!);

        Assert.True(error is null or FileNotFoundException, error?.ToString());
        var save = Assert.Single(_http.CallLog, call => call.Request.Url.Path.EndsWith("/Save"));
        Assert.Equal([1L, 3L], JObject.Parse(save.RequestBody)["Items"]!.Select(x => (long)x["Id"]!));
    }

    /// <summary>The grid's rows, whose change notice the grid is not here to take (the collection's own reaches WPF, which does not load here).</summary>
    private class DepositRows(IEnumerable<DepositEditItemViewPanelViewModel> rows) : ObservableRangeCollection<DepositEditItemViewPanelViewModel>(rows)
    {
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }
    }

    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);

    /// <summary>Payout details: the batch shown is the header's Model, whose name the view binds.</summary>
    [Fact]
    public async Task PayoutDetails_TheShownBatchNamesTheHeader()
    {
        var panel = LaidViewModels.Lay<PayoutDetailsPanelViewModel>();
        typeof(PayoutDetailsPanelViewModel).GetField("_cashRegisterService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new CashRegisterService(RemoteServiceTests.Client("MoneyJobTests"), null!, null!, null!, null!));
        _http.RespondWithJson(new { List = Array.Empty<object>() });

        await (Task)typeof(PayoutDetailsPanelViewModel).GetMethod("InitData", BindingFlags.Instance | BindingFlags.NonPublic, [typeof(object)])!.Invoke(panel, [new NameDto(3, "B-7")])!;

        Assert.Equal("B-7", panel.Model?.Name);
    }

    /// <summary>Amount calculator: the total follows the expression as it is typed.</summary>
    [Fact]
    public void AmountCalculator_TypedExpressionWorksOutTheTotal()
    {
        var dialog = LaidViewModels.Lay<AmountCalculatorDialogViewModel>();
        typeof(AmountCalculatorDialogViewModel).GetField("_stringCalculator", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new StringCalculator());

        dialog.Expression = "2+3";

        Assert.Equal(5m, dialog.Total);
    }

    /// <summary>Online store block: Delivered counts the returned-to-sender and the delivered rows together.</summary>
    [Fact]
    public void ECommerceBlock_DeliveredAddsTheReturnedAndDeliveredRows()
    {
        var block = (OMS.ViewModels.Dashboard.ECommerce.DashboardECommerceGroupBlockViewModel)RuntimeHelpers.GetUninitializedObject(typeof(OMS.ViewModels.Dashboard.ECommerce.DashboardECommerceGroupBlockViewModel));
        var rows = new List<OMS.Models.Shared.Dashboard.DeliveryStatusDashboardModel>
        {
            new() { DeliveryStatus = OMS.Shared.Common.Enums.ShipOrders.ShipOrderItemPackageDeliveryStatus.ReturnedToSender, Count = 2 },
            new() { DeliveryStatus = OMS.Shared.Common.Enums.ShipOrders.ShipOrderItemPackageDeliveryStatus.Delivered, Count = 3 },
            new() { DeliveryStatus = OMS.Shared.Common.Enums.ShipOrders.ShipOrderItemPackageDeliveryStatus.OnTheWay, Count = 7 },
        };

        var info = (OMS.Models.Shared.Dashboard.ECommerce.DashboardECommerceShipmentTrackingInfo)block.GetType()
            .GetMethod("CreateShipmentTrackingInfo", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(block, [rows, rows])!;

        Assert.True(info.DeliveredDay == 5 && info.DeliveredWeek == 5, $"Delivered day {info.DeliveredDay}, week {info.DeliveredWeek}; 2 returned and 3 delivered make 5");
        Assert.Equal(7, info.InTransitDay);
    }

    /// <summary>Deposit list: the export port lookup asks the server for the page it shows.</summary>
    [Fact]
    public async Task DepositList_ExportPortSearchSendsThePage()
    {
        var list = LaidViewModels.Lay<OMS.ViewModels.Deposit.DepositListViewModel>();
        Set(list, "_shipmentPortService", new ShipmentPortService(RemoteServiceTests.Client("MoneyJobTests")));
        _http.RespondWith("{\"List\":[{\"Id\":3,\"Name\":\"Port A\",\"Type\":" + (int)OMS.Shared.Common.Enums.Dictionaries.ShipmentPortType.ASEAPort + "}]}");

        await (Task<bool>)typeof(OMS.ViewModels.Deposit.DepositListViewModel).GetMethod("SearchShipmentExportPort", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(list, [new OMS.Domain.Models.Filter.SearchFilterModel { Search = "Port", Skip = 0, Take = 20 }])!;

        var body = JObject.Parse(Assert.Single(_http.CallLog).RequestBody);
        Assert.True((long)body["Skip"]! == 0 && (long)body["Take"]! == 20, $"The port search sent Skip {body["Skip"]} and Take {body["Take"]}, not the page asked (0, 20)");
        Assert.Equal(3L, Assert.Single(list.ExportPorts).Id);
    }

    /// <summary>QuickBooks orders panel: a next page that fails to load is asked for again, not skipped.</summary>
    [Fact]
    public async Task QuickbooksOrders_AFailedNextPageIsLoadedAgainOnRetry()
    {
        var panel = LaidViewModels.Lay<OMS.ViewModels.Dashboard.Quickbooks.QuickbooksOrdersDetailedPanelViewModel>();
        Set(panel, "_syncerProcessesService", new SyncerProcessesService(RemoteServiceTests.Client("MoneyJobTests")));
        Set(panel, "_pageSize", 50);
        Set(panel, "_hasMoreData", true);
        var loadMore = typeof(OMS.ViewModels.Dashboard.Quickbooks.QuickbooksOrdersDetailedPanelViewModel).GetMethod("LoadMoreData", BindingFlags.Instance | BindingFlags.NonPublic)!;
        _http.RespondWith("{}", 500).RespondWith("{\"Model\":[]}");

        var failed = await Record.ExceptionAsync(() => (Task)loadMore.Invoke(panel, null)!);
        await (Task)loadMore.Invoke(panel, null)!;

        Assert.NotNull(failed);
        var skips = _http.CallLog.Select(call => (long)JObject.Parse(call.RequestBody)["Skip"]!).ToList();
        Assert.True(skips.SequenceEqual([50L, 50L]), $"The pages asked for were at Skip {string.Join(", ", skips)}; the retry must ask for the failed page (50) again");
    }
}
