using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Helpers;
using OMS.Tests.Remote;
using OMS.Validation;
using OMS.ViewModels.Core.Base;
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
        var settings = Build<DailyTransactionTypeSettingsViewModel>();
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_transactionTypeSettingService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(settings, new DailyTransactionTypeSettingService(Client()));
        var store = new WarehouseDto { Id = 3, Name = "Main" };
        var tab = Build<DailyTransactionTypeSettingsWarehouseViewModel>();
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

    private static T Build<T>() where T : ValidationViewModel
    {
        var viewModel = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        typeof(NotificationObject).GetField("_commands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, new Dictionary<string, DelegateCommand>());
        typeof(NotificationObject).GetField("_runningLockCommands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, new List<DelegateCommand>());
        typeof(ValidationViewModel).GetField("ValidationManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, new ValidationManager());
        return viewModel;
    }

    private static HttpApiClient Client() => new(new RemoteServiceTests.TestAppConfig(), new SecurityManager(), new LoggerFactory("SettingsJobTests"),
        new HttpErrorManager(), new RemoteServiceTests.Online(), new TimeZoneHelper(), new NoConnectionLog());

    private sealed class NoConnectionLog : ILostServerConnectionHelper
    {
        public bool RetryHttpCallOnSocketException { get; set; }
        public void ServerConnectionLost(InternetConnectionStatus status) { }
    }
}
