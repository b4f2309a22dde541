using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Settings;
using OMS.Reports.Client.Services;
using OMS.Tests.Remote;
using OMS.ViewModels.Bill.Dialogs;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.Reports.Commands;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Money jobs: the split bill dialog takes a typed quantity, a row within its line's quantity becoming valid and saying
/// so; the dashboard's customer pick reaches what its loaders send and Clear filter drops it. The constructors'
/// parameter types need WPF, which does not load here; the fields each path uses are laid as the constructor and the
/// start lay them.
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

    private static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
}
