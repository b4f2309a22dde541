using System.Collections.ObjectModel;
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Reports;
using OMS.Tests.Remote;
using OMS.ViewModels.Reports.DailyTransactionReport.Settings;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The settings screens' jobs followed from their inputs to the server call, against Flurl's HttpTest (no server).
/// The constructors' parameter types need WPF, which does not load here, so the view models are built without them and
/// their fields laid as the constructors and field initializers lay them.
/// </summary>
public class SettingsJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public SettingsJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public void Choosing_the_store_of_the_chosen_tab_keeps_the_tab_without_reloading_it()
    {
        var settings = LaidViewModels.Lay<DailyTransactionTypeSettingsViewModel>();
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_transactionTypeSettingService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(settings, new DailyTransactionTypeSettingService(RemoteServiceTests.Client("SettingsJobTests")));
        var store = new WarehouseDto { Id = 3, Name = "Main" };
        var tab = LaidViewModels.Lay<DailyTransactionTypeSettingsWarehouseViewModel>();
        tab.Id = 3;
        tab.Warehouse = store;
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_tabWarehouse", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(settings, new ObservableCollection<DailyTransactionTypeSettingsWarehouseViewModel> { tab });
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_tabSelectedWarehouse", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, tab);

        // What the tab's load does once it has read the tab's settings.
        settings.SelectedWarehouse = store;

        Assert.Same(store, settings.SelectedWarehouse);
        Assert.Same(tab, settings.TabSelectedWarehouse);
        Assert.Empty(_http.CallLog);
    }


}
