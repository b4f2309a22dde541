using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Managers.Settings;
using OMS.Models.Shared.InventoryLocation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Tests.Remote;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.FormBuilder;
using OMS.ViewModels.WorkOrder.ProductionLine;
using OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement;
using OMS.ViewModels.WorkOrder.ProductionLine.Enums;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The production work order editor's start, from what its openers hand in the view parameters (which are one for the
/// program) to the order it loads. The constructor's parameter types need WPF, which does not load here; the fields the
/// start uses are laid as the constructor lays them. The start is followed up to the empty entry rows, which the container
/// makes.
/// </summary>
public class WorkOrderJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public WorkOrderJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        _http.ForCallsTo("*/GetCompanySettings").RespondWith("{\"Model\":{}}");
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task A_saved_template_opens_on_its_production_flow()
    {
        // The templates' and the work orders' Edit and every "Open work order" hand the order's "Id".
        var editor = Editor(new ViewParams { ["Id"] = 5L });
        _http.ForCallsTo("*/WorkOrder/GetWorkOrder*").RespondWith("{\"Model\":{\"Id\":5,\"WorkOrderType\":0}}");

        var error = await Start(editor);

        Assert.True(editor.SelectedTab == WorkOrderEditTabs.ProductionFlow, error?.ToString());
    }

    [Fact]
    public async Task New_after_Create_work_order_and_Link_work_order_builds_a_plain_new_order()
    {
        // The sale order line's "Create work order" hands its seed under "InputModel", the schedule's "Link work order" its
        // request under "LinkedOrderId"; the list's New then hands only the type.
        var viewParams = new ViewParams { ["InputModel"] = new WorkOrderFromSaleOrderSeedModel(), ["LinkedOrderId"] = 3L };
        Editor(viewParams);
        viewParams["InputParameter"] = WorkOrderType.Regular;

        await Start(Editor(viewParams));

        var call = Assert.Single(_http.CallLog, c => c.Request.Url.Path.Contains("/WorkOrder/"));
        Assert.EndsWith("/WorkOrder/GetForAdd", call.Request.Url.Path);
        Assert.Null(JObject.Parse(call.RequestBody)["CopyFromProductionLineRequestId"]?.Value<long?>());
    }

    [Fact]
    public async Task A_work_order_for_a_production_line_request_is_the_one_the_request_makes()
    {
        var editor = Editor(new ViewParams { ["InputParameter"] = WorkOrderType.Regular, ["LinkedOrderId"] = 3L });

        await Start(editor);

        var call = Assert.Single(_http.CallLog, c => c.Request.Url.Path.Contains("/WorkOrder/"));
        Assert.EndsWith("/WorkOrder/CreateByProductionLineRequest", call.Request.Url.Path);
        Assert.Equal("3", call.Request.Url.QueryParams.FirstOrDefault("id")?.ToString());
    }

    private static WorkOrderEditViewModel Editor(ViewParams viewParams)
    {
        var editor = LaidViewModels.Lay<WorkOrderEditViewModel>(viewParams);
        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(editor, null);
        typeof(BaseViewModel).GetField("Messenger")!.SetValue(editor, new Messenger());
        Set(editor, "_settingsService", new SettingsService(RemoteServiceTests.Client("WorkOrderJobTests"), new RemoteServiceTests.Online(), null!, null!));
        Set(editor, "_securityManager", new SecurityManager { CurrentUser = new CurrentUserModel { Roles = [] } });
        Set(editor, "_workOrderService", new WorkOrderService(new WorkOrderMapper(new OrderNoteMapper()), RemoteServiceTests.Client("WorkOrderJobTests"), null!));
        Set(editor, "_formBuilderSettingsManager", new FormBuilderSettingsManager { FormBuilderSettingsViewModel = LaidViewModels.Lay<FormBuilderSettingsViewModel>() });
        return editor;
    }

    /// <summary>
    /// Scrolling the allocation row's location picker asks the server for the page scrolled to, not the first page again.
    /// </summary>
    [Fact]
    public async Task Allocation_row_location_lookup_asks_the_server_for_the_page_scrolled_to()
    {
        _http.RespondWith("{\"List\":[]}");
        var row = LaidViewModels.Lay<WorkOrderAllocationManagementItemViewModel>(new ViewParams());
        Set(row, "_inventoryLocationService", new InventoryLocationService(RemoteServiceTests.Client("WorkOrderJobTests")));
        var parent = LaidViewModels.Lay<WorkOrderAllocationManagementViewModel>(new ViewParams());
        Set(parent, "_inputModel", new WorkOrderAllocationManagerInputModel { WarehouseId = 3 });
        row.ParentViewModel = parent;
        row.Locations = new ObservableRangeCollection<InventoryLocationDto>();

        await row.SearchLocationsCommand.ExecuteAsync(new SearchFilterModel { Search = "A", Skip = 20, Take = 20 });

        var body = JObject.Parse(Assert.Single(_http.CallLog).RequestBody);
        Assert.True((int?)body["Skip"] == 20 && (int?)body["Take"] == 20, $"the second page was asked as {body}");
    }

    private static Task<Exception> Start(WorkOrderEditViewModel editor) =>
        Record.ExceptionAsync(() => (Task<bool>)typeof(WorkOrderEditViewModel).GetMethod("InitializeInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(editor, null)!);

    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
}
