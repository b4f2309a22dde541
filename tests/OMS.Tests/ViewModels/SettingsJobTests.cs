/*
 * Tests for settings screens' view models. Each is built with LaidViewModels.Lay and given its
 * private fields through reflection, then driven through a setter, a command or a private method.
 * The tests then assert on properties, model values or the Flurl HttpTest call log. The HttpTest
 * lives as long as the test class, and a new instance is made for each test, so every test starts
 * with an empty call log and ends when Dispose disposes the fake. Where running a method would
 * touch WPF types, the test reads that method's IL through MethodCalls instead and checks which
 * calls it makes and in what order.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.ReportNotifications;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Enums;
using OMS.Tests.Remote;
using OMS.Utils;
using OMS.ViewModels.ContainerLoadTracking.Edit;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports.DailyTransactionReport.Settings;
using OMS.ViewModels.Settings.NotificationSettings;
using OMS.ViewModels.Settings.Notifications;
using OMS.ViewModels.Settings.Notifications.Helpers;
using OMS.ViewModels.Settings.OutgoingEmails.Models;
using OMS.ViewModels.WorkOrder;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The settings screens' jobs followed from their inputs to the server call, against Flurl's HttpTest (no server).
/// The constructors' parameter types need WPF, which does not load here, so the view models are built without them and
/// their fields laid as the constructors and field initializers lay them.
/// </summary>
public class SettingsJobTests : IDisposable
{
    /// <summary>
    /// While this HttpTest is alive, Flurl requests are captured in CallLog and answered with the
    /// canned responses a test queues, with no server involved.
    /// </summary>
    private readonly HttpTest _http = new();

    public SettingsJobTests()
    {
        // Switches Flurl's clients to Newtonsoft.Json for request and response bodies before any
        // test sends a request.
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public void Choosing_the_store_of_the_chosen_tab_keeps_the_tab_without_reloading_it()
    {
        var settings = LaidViewModels.Lay<DailyTransactionTypeSettingsViewModel>();
        // The service gets a client whose calls the HttpTest captures, so any reload of the tab
        // would show up in the call log.
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_transactionTypeSettingService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(settings, new DailyTransactionTypeSettingService(RemoteServiceTests.Client("SettingsJobTests")));
        // The tab has the same Id 3 and holds the very same store instance, and it is both the
        // only tab and the selected one, so choosing the store matches the tab already shown.
        var store = new WarehouseDto { Id = 3, Name = "Main" };
        var tab = LaidViewModels.Lay<DailyTransactionTypeSettingsWarehouseViewModel>();
        tab.Id = 3;
        tab.Warehouse = store;
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_tabWarehouse", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(settings, new ObservableCollection<DailyTransactionTypeSettingsWarehouseViewModel> { tab });
        typeof(DailyTransactionTypeSettingsViewModel).GetField("_tabSelectedWarehouse", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, tab);

        // What the tab's load does once it has read the tab's settings.
        settings.SelectedWarehouse = store;

        // The same instances must come back, and the empty call log proves the selection sent no
        // request.
        Assert.Same(store, settings.SelectedWarehouse);
        Assert.Same(tab, settings.TabSelectedWarehouse);
        Assert.Empty(_http.CallLog);
    }

    [Fact]
    public void Outgoing_email_row_an_added_bcc_reaches_the_saved_setting()
    {
        // The collection is assigned before the address is added, so the test checks that a later
        // change to the collection reaches Model.BccEmails, not only the assignment.
        var row = new OutgoingEmailDocumentSettingRowModel { Model = new OutgoingEmailDocumentSettingDto() };
        row.BccEmails = new ObservableCollection<string>();

        // What the row's BCC input does when an address is added.
        row.BccEmails.Add("copy@example.com");

        Assert.Equal(["copy@example.com"], row.Model.BccEmails);
    }

    [Fact]
    public void Tag_notification_choosing_a_document_type_and_searching_show_its_matching_rules()
    {
        var settings = LaidViewModels.Lay<TagNotificationSettingsEditViewModel>();
        var type = typeof(TagNotificationSettingsEditViewModel);
        // AllRuleRows and RuleRows are auto-properties, so their compiler-named backing fields are
        // written directly.
        type.GetField("_ruleListBuilder", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, new TagNotificationRuleListBuilder());
        // Three rules: one SaleOrder "Urgent", and two Invoice rules, "Urgent" and "Late".
        type.GetField("<AllRuleRows>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, new ObservableCollection<TagNotificationRuleRowModel>
        {
            new(new TagNotificationRuleDto { DocumentType = BusinessObjectType.SaleOrder }, "Urgent"),
            new(new TagNotificationRuleDto { DocumentType = BusinessObjectType.Invoice }, "Urgent"),
            new(new TagNotificationRuleDto { DocumentType = BusinessObjectType.Invoice }, "Late"),
        });
        // RuleRows starts empty, so whatever it holds after the selection comes from the
        // filtering.
        type.GetField("<RuleRows>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, new ObservableCollection<TagNotificationRuleRowModel>());

        settings.SelectedDocumentTypeItem = new TagNotificationDocumentTypeNavItem(BusinessObjectType.Invoice);
        // Choosing Invoice keeps its two rules in their order and drops the SaleOrder one.
        Assert.Equal(["Urgent", "Late"], settings.RuleRows.Select(x => x.TagName));
        Assert.All(settings.RuleRows, x => Assert.Equal(BusinessObjectType.Invoice, x.DocumentType));

        // "lat" matches "Late" only although the case differs, so the search ignores case and
        // stays within the chosen document type.
        settings.SearchText = "lat";
        Assert.Equal("Late", Assert.Single(settings.RuleRows).TagName);
    }

    [Fact]
    public void User_task_and_pick_order_events_a_picked_template_is_the_id_saved()
    {
        // Templates with Ids 1 to 6: each Id property must read back the Id of the template picked
        // for it.
        var userTaskEvent = new UserTaskWorkflowEventSettingModel
        {
            PopupTemplate = new EmailTemplateDto { Id = 1 },
            EmailTemplate = new EmailTemplateDto { Id = 2 },
            SmsTemplate = new EmailTemplateDto { Id = 3 },
        };
        var pickOrderEvent = new PickOrderWorkflowEventSettingModel
        {
            PopupTemplate = new EmailTemplateDto { Id = 4 },
            EmailTemplate = new EmailTemplateDto { Id = 5 },
            SmsTemplate = new EmailTemplateDto { Id = 6 },
        };

        Assert.Equal([1L, 2L, 3L], new[] { userTaskEvent.PopupTemplateId, userTaskEvent.EmailTemplateId, userTaskEvent.SmsTemplateId });
        Assert.Equal([4L, 5L, 6L], new[] { pickOrderEvent.PopupTemplateId, pickOrderEvent.EmailTemplateId, pickOrderEvent.SmsTemplateId });

        // Clearing a picked template clears its Id to null.
        pickOrderEvent.EmailTemplate = null;
        Assert.Null(pickOrderEvent.EmailTemplateId);
    }

    [Fact]
    public void Report_notification_row_a_picked_customer_vendor_and_user_are_the_ids_saved()
    {
        var row = LaidViewModels.Lay<ReportNotificationSettingItemViewModel>();
        // Looked up on the generic base type, because GetField does not return private fields
        // declared on a base class when asked on the derived type.
        typeof(EditViewModel<ReportNotificationSettingDto>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(row, new ReportNotificationSettingDto());

        // Customer 11, vendor 12 and user 13 must each be written to the model as its Id.
        row.Customer = new CustomerShortDto { Id = 11 };
        row.Vendor = new OMS.Models.Shared.Vendor.VendorListDto { Id = 12 };
        row.User = new OMS.Models.Shared.User.UserDto { Id = 13 };

        Assert.Equal(11, row.Model.CustomerId);
        Assert.Equal(12, row.Model.VendorId);
        Assert.Equal(13, row.Model.UserId);
    }

    [Fact]
    public async Task Work_order_unreserve_panel_shows_what_it_loaded()
    {
        var panel = LaidViewModels.Lay<WorkOrderUnreserveDetailedPanelViewModel>();
        // Only the client is real; the service's other two arguments are null.
        typeof(WorkOrderUnreserveDetailedPanelViewModel).GetField("_workOrderService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(panel, new WorkOrderService(null!, RemoteServiceTests.Client("SettingsJobTests"), null!));
        // One canned reply, queued before the call: ordered 10, produced 4, unit "ea" and no sale
        // orders.
        _http.RespondWith("{\"Model\":{\"OrderedQty\":10,\"ProducedQty\":4,\"UnitOfMeasure\":\"ea\",\"SaleOrders\":[]}}");
        var raised = new List<string>();
        panel.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // DeclaredOnly picks the panel's own InitData and not one from a base class; the work
        // order id 7 is passed as a long.
        await (Task)typeof(WorkOrderUnreserveDetailedPanelViewModel).GetMethod("InitData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!.Invoke(panel, [7L])!;

        // Exactly one request, to the unreserve-info endpoint, and the loaded values are both
        // raised and readable.
        Assert.EndsWith("/LoadWorkOrderUnReserveInfo", Assert.Single(_http.CallLog).Request.Url.Path);
        Assert.Contains(nameof(panel.SaleOrders), raised);
        Assert.Contains(nameof(panel.OrderedQty), raised);
        Assert.Contains(nameof(panel.UnitOfMeasure), raised);
        Assert.Equal(10, panel.OrderedQty);
        Assert.NotNull(panel.SaleOrders);
    }

    [Fact]
    public void Container_load_a_ticked_expense_enables_delete_expenses()
    {
        var order = LaidViewModels.Lay<ContainerLoadTrackingViewModel>();
        // Builds an expense row whose model carries the given Id, parented to the order so its
        // selection can reach the order's command.
        ContainerLoadTrackingExpenseViewModel Row(long id)
        {
            var row = LaidViewModels.Lay<ContainerLoadTrackingExpenseViewModel>();
            typeof(EditViewModel<ContainerLoadTrackingExpenseModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(row, new ContainerLoadTrackingExpenseModel { Id = id });
            row.ParentViewModel = order;
            return row;
        }

        // Two unticked rows: nothing to delete, so the command cannot run.
        order.Expenses = new ObservableRangeCollection<ContainerLoadTrackingExpenseViewModel>(new[] { Row(1), Row(2) });
        Assert.False(order.DeleteExpensesCommand.CanExecute());

        // The delete's own run names WPF's message box types (its warning for lines linked to a bill), which do not load here.
        order.Expenses[1].Selected = true;
        // Ticking the second row alone is enough to enable the delete.
        Assert.True(order.DeleteExpensesCommand.CanExecute());
    }

    /// <summary>
    /// LTL settings' Test label asks "label only?" past the UPS branch, as only the other carriers read the answer (a Yes
    /// stops their test); UPS prints without asking. Read from the IL, as the command's run opens WPF's message box.
    /// </summary>
    [Fact]
    public void Ltl_test_label_asks_label_only_only_where_the_answer_is_read()
    {
        using var calls = new OMS.Tests.Views.MethodCalls();
        // True when the instruction is a call of any kind whose callee has the given name.
        bool Calls((System.Reflection.Emit.OpCode Code, int Token, int End) i, string name) => i.Code.FlowControl == System.Reflection.Emit.FlowControl.Call && calls.Callee(i.Token).Name == name;
        // Of the method bodies MethodCalls returns for TestLabel, the first that both calls Show
        // and reads Type is the one examined.
        var body = calls.Bodies(calls.Type("OMS.ViewModels.LtlSettings.LtlSettingsViewModel"), "TestLabel").Select(method => calls.Instructions(method).ToList())
            .First(il => il.Any(i => Calls(i, "Show")) && il.Any(i => Calls(i, "get_Type")));
        // The first place where the constant 3 is loaded right after a get_Type call; the test
        // takes it as the start of the UPS branch.
        var ups = Enumerable.Range(1, body.Count - 1).First(at => body[at].Code == System.Reflection.Emit.OpCodes.Ldc_I4_3 && Calls(body[at - 1], "get_Type"));

        // Passes only if the first Show call comes after that point, so the question is never
        // asked before the branch.
        Assert.True(body.FindIndex(i => Calls(i, "Show")) > ups);
    }

    /// <summary>Read from the IL, as the save's run takes the edit window, a WPF type.</summary>
    [Fact]
    public void Freight_packing_edit_saving_an_existing_entry_sends_its_changes()
    {
        using var calls = new OMS.Tests.Views.MethodCalls();

        // Reached lists (type, method) pairs that Save leads to, and one of them must be the
        // FreightPackingService save.
        Assert.Contains(("OMS.Remote.Services.Dictionaries.FreightPackingService", "Save"),
            calls.Reached(calls.Type("OMS.ViewModels.Dictionary.FreightPacking.FreightPackingEditViewModel"), "Save"));
    }

    [Fact]
    public void A_morning_time_set_on_a_machine_with_a_German_culture_stays_a_morning_time()
    {
        // The current culture is kept and restored in finally, so the German culture does not leak
        // into other tests on this thread.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
        try
        {
            var time = LaidViewModels.Lay<OMS.ViewModels.TimeViewModel>();

            // Record.Exception turns a throw into a value, so the failure message can name the
            // exception type.
            var error = Record.Exception(() => time.SetValue((TimeSpan?)new TimeSpan(9, 30, 0)));

            Assert.True(error == null, $"setting 09:30 threw {error?.GetType().Name}");
            Assert.True(time.IsAm, "09:30 was taken for PM");
            // 9 hours 30 minutes is 9 × 3600 + 30 × 60 = 34200 seconds, which AsSeconds must
            // return unchanged.
            Assert.Equal(new TimeSpan(9, 30, 0).TotalSeconds, time.AsSeconds());
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }
}
