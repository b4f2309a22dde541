using System.Reflection;
using System.Text.RegularExpressions;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Core.Base.Offline;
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
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Reports.Commands;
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
        var window = File.ReadAllText(Path.Combine(MainMenuTests.RepositoryRoot(), "012_OMS/src/UserControls/Dashboard/DashboardWindow.xaml"));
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

    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
}
