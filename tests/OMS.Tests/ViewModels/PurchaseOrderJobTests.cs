using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Newtonsoft.Json.Linq;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Security;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Enums;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Tests.Remote;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Edit.Dialogs;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Jobs of the purchase order screens, run to their server call.
/// </summary>
public class PurchaseOrderJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public PurchaseOrderJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task Create_po_draft_from_requests_of_a_customer_makes_one_draft_not_one_per_customer()
    {
        _http.RespondWith("{\"List\":[]}");
        var client = new HttpApiClient(new RemoteServiceTests.TestAppConfig(), new SecurityManager(), new LoggerFactory("PurchaseOrderJobTests"),
            new HttpErrorManager(), new RemoteServiceTests.Online(), new TimeZoneHelper(), new Connection());
        // The constructor's parameter types need WPF, which does not load here; the fields Create uses are laid as the
        // constructor lays them, with the request list's "Create PO draft" input (its first source's customer filled in).
        var panel = (PurchaseOrderActionsManagerPanelViewModel)RuntimeHelpers.GetUninitializedObject(typeof(PurchaseOrderActionsManagerPanelViewModel));
        var viewParams = new ViewParams
        {
            [PurchaseOrderActionsManagerPanelViewModel.CreateInputModelKey] = new PurchaseOrderActionManagerInputModel { PoRequestIds = [3, 4], CustomerId = 17, TruckTypeId = 2 }
        };
        typeof(BaseViewModel).GetField("ViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(panel, viewParams);
        typeof(PurchaseOrderActionsManagerPanelViewModel).GetField("_purchaseOrderService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new PurchaseOrderService(new PurchaseOrderMapper(null!), null!, client, null!, null!, null!));

        await panel.Create();

        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/CreatePoDraftFromRequests", call.Request.Url.Path);
        var body = JObject.Parse(call.RequestBody);
        Assert.Equal(new long[] { 3, 4 }, body["Ids"]!.Select(x => (long)x));
        Assert.False((bool)body["GroupByCustomer"]!);
    }

    [Fact]
    public void An_expense_amount_typed_alone_works_out_its_percent_of_the_order_total()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields the setter uses are laid as the
        // constructor lays them, with the order total the expense's calculator hands in.
        var dialog = (PurchaseOrderExpenseAmountViewModel)RuntimeHelpers.GetUninitializedObject(typeof(PurchaseOrderExpenseAmountViewModel));
        typeof(ValidationViewModel).GetField("ValidationManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new ValidationManager());
        typeof(NotificationObject).GetField("_commands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new Dictionary<string, DelegateCommand>());
        dialog.OriginalAmount = 250;

        dialog.Amount = 30;

        Assert.Equal(12m, dialog.Percent);
    }

    private sealed class Connection : ILostServerConnectionHelper
    {
        public bool RetryHttpCallOnSocketException { get; set; }
        public void ServerConnectionLost(InternetConnectionStatus status) { }
    }
}
