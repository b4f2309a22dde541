/*
 * Runs the company settings editor, a preset time row, the store's item receipt notification tab
 * and the form builder window through their own logic without calling their constructors. Each
 * view model is made by LaidViewModels.Lay, and its private model and service fields are set by
 * reflection. Server calls go to Flurl's HttpTest, which answers queued bodies in order and logs
 * each call, so no server is reached. Private starts and saves are invoked by reflection. Where a
 * later step throws, the exception is recorded, and the test checks what had already been written.
 */
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Remote.Services;
using OMS.ViewModels.Settings.FormBuilder;
using OMS.ViewModels.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common.Enums;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Providers.Cache;
using OMS.Tests.Remote;
using OMS.ViewModels.Core.Warehouse.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Warehouse;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The company settings' and the store editor's settings tabs, followed from their start or their inputs to what they
/// show and store. The constructors' parameter types need WPF, so the view models are laid without them.
/// </summary>
public class CompanySettingsJobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own HttpTest, with its own
    /// queue and call log, until Dispose ends it.
    /// </summary>
    private readonly HttpTest _http = new();

    public CompanySettingsJobTests()
    {
        // Requests and queued response bodies are serialized with Newtonsoft.Json in every test.
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// The _model field is looked up on EditViewModel&lt;TModel&gt;, the type that declares it. The
    /// caller keeps the same model object, so it sees every write the view model makes and can
    /// change inputs afterwards.
    /// </summary>
    private static T WithModel<T, TModel>(TModel model) where T : EditViewModel<TModel> where TModel : class
    {
        var viewModel = LaidViewModels.Lay<T>();
        typeof(EditViewModel<TModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, model);
        return viewModel;
    }

    /// <summary>
    /// The bank account serves only the cash register, so it is asked for only while the cash register is on.
    /// </summary>
    [Fact]
    public void Bank_account_is_required_only_while_the_cash_register_is_on()
    {
        var model = new CompanySettingsDto();
        var settings = WithModel<CompanySettingsEditViewModel, CompanySettingsDto>(model);
        // The RequiredRuleAttribute is read off the property and validated against the view model
        // itself, so the rule's condition is tested without going through any binding.
        var rule = typeof(CompanySettingsEditViewModel).GetProperty(nameof(CompanySettingsEditViewModel.DefaultBankChartOfAccount))!
            .GetCustomAttribute<OMS.ViewModels.Core.Attributes.RequiredRuleAttribute>()!;

        // A new DTO leaves SupportCashRegister false, so the rule passes even though no bank
        // account is picked.
        Assert.Equal(ValidationResult.Successful, rule.Validate(settings, null));
        model.SupportCashRegister = true;
        Assert.Equal(ValidationResult.Fail, rule.Validate(settings, null));
    }

    [Fact]
    public async Task Company_settings_start_builds_a_row_for_each_user_task_event_it_lists()
    {
        var settings = WithModel<CompanySettingsEditViewModel, CompanySettingsDto>(new CompanySettingsDto());

        // Only this step of the start is called. The rows are then read back in the order the step
        // added them.
        await settings.InitializeInternalUserTaskNotifications();

        // Assert.Equal compares the sequences element by element, so both the events and their
        // order are checked.
        Assert.Equal([UserTaskNotificationEventType.TaskAssigned, UserTaskNotificationEventType.UserTaskWorkflowEventIsUpcoming, UserTaskNotificationEventType.TaskReminder],
            settings.UserTaskWorkflowEventSettings!.Select(row => row.EventType));
    }

    /// <summary>
    /// Save carries each pick: every picker that the company settings' views bind (SelectedItem, EditValue, SelectedValue)
    /// over a record with an id is picked, and the settings Save sends carry each picked id under an id of their own ("…Id",
    /// not only in the picked record). Save goes on to map the rows that the start builds, which is not run here.
    /// </summary>
    [Fact]
    public async Task Company_settings_save_carries_each_pick()
    {
        var settings = WithModel<CompanySettingsEditViewModel, CompanySettingsDto>(new CompanySettingsDto());
        using var views = new OMS.Tests.Views.ViewBindings();
        // Single throws unless exactly one bound entry matches the view model's full name. Only
        // the three picker attributes are kept, reduced to their binding paths.
        var pickers = views.Bound.Single(entry => entry.Key.FullName == typeof(CompanySettingsEditViewModel).FullName).Value
            .Where(binding => binding.Attribute is "SelectedItem" or "EditValue" or "SelectedValue").Select(binding => binding.Path).ToHashSet();
        // A property counts as a pick when a picker binds its name, its setter is public, its type
        // can be read, and that type has a writable Id. Picks are numbered from 9000 in order, so
        // the third pick gets 9002, and each id tells which pick reached the JSON.
        var picks = typeof(CompanySettingsEditViewModel).GetProperties().Where(p => pickers.Contains(p.Name) && p.SetMethod?.IsPublic == true && OMS.Tests.Views.ViewBindings.Try(() => p.PropertyType) is { } type
            && type.GetProperty("Id") is { CanWrite: true }).Select((pick, index) => (pick, Id: 9000 + index)).ToList();
        // The loop walks a copy, because picks.Remove inside it would break an enumerator over the
        // list itself.
        foreach (var (pick, id) in picks.ToList())
        {
            var picked = Activator.CreateInstance(pick.PropertyType)!;
            var idOf = pick.PropertyType.GetProperty("Id")!;
            // Convert.ChangeType cannot target Nullable<T>, so the underlying type is used
            // instead. For example, a long? Id receives 9000 as a long.
            idOf.SetValue(picked, Convert.ChangeType(id, Nullable.GetUnderlyingType(idOf.PropertyType) ?? idOf.PropertyType));
            // A pick whose setter refreshes a WPF view cannot be made here.
            if (Record.Exception(() => pick.SetValue(settings, picked)) is { InnerException: FileNotFoundException })
                picks.Remove((pick, id));
        }

        // Any exception from SaveInternal, including one from the row mapping the start never
        // filled, is recorded and ignored. Only the model as written up to that point is checked.
        await Record.ExceptionAsync(() => (Task)typeof(CompanySettingsEditViewModel).GetMethod("SaveInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(settings, null)!);

        // ReferenceLoopHandling.Ignore skips references back to objects already being written,
        // where the default would throw.
        var sent = Newtonsoft.Json.JsonConvert.SerializeObject(settings.Model, new Newtonsoft.Json.JsonSerializerSettings { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
        // This keeps the next check from passing when no pick was found.
        Assert.NotEmpty(picks);
        // For pick 9003, both "BankId":9003 and "BankId":"9003" match, but 90031 does not, because
        // \b needs a boundary after the digits. The names of the missing picks appear in the
        // failure message.
        Assert.Empty(picks.Where(pick => !System.Text.RegularExpressions.Regex.IsMatch(sent, $"\"\\w+Id\":\"?{pick.Id}\\b")).Select(pick => pick.pick.Name));
    }

    [Fact]
    public async Task Company_settings_a_ticked_safety_stock_digest_user_is_a_saved_recipient()
    {
        var settings = WithModel<CompanySettingsEditViewModel, CompanySettingsDto>(new CompanySettingsDto());
        var client = RemoteServiceTests.Client("CompanySettingsJobTests");
        // The private services are replaced with real ones built on the test client, so their
        // requests go to HttpTest.
        typeof(CompanySettingsEditViewModel).GetField("_userService", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, new UserService(client, new UserMapper(), null!, null!));
        typeof(CompanySettingsEditViewModel).GetField("_salesRepresentativeService", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(settings, new SalesRepresentativeService(client, new RemoteServiceTests.Online(), null!));
        // The first request of the start is answered with a single user, Id 6, and the next with
        // an empty list. Swapping the two would change which call sees the user.
        _http.RespondWith("{\"List\":[{\"Id\":6,\"UserName\":\"Ann\"}]}").RespondWith("{\"List\":[]}");

        // The start's next step loads the digest's template through a service not laid here.
        await Record.ExceptionAsync(settings.InitializeInternalNotifications);
        // Single fails unless the start built exactly one row for the one user returned.
        settings.SafetyStockDigestInternalUsers!.Single().Email = true;

        // No save is called. Ticking the row is enough to put the id into the model's recipient
        // list.
        Assert.Equal([6L], settings.Model.SafetyStockDigestSettings!.InternalUserIds);
    }

    [Fact]
    public void Company_settings_an_added_preset_named_and_timed_can_be_saved()
    {
        // PresetTimeFrom on the DTO is a DateTime, while the view model takes a TimeSpan. With no
        // name and no times set, validation fails.
        var preset = WithModel<PresetTimeSettingViewModel, PresetTimeSettingDto>(new PresetTimeSettingDto { PresetTimeFrom = DateTime.MinValue });
        Assert.Equal(ValidationResult.Fail, preset.Validate());

        preset.DisplayName = "Morning";
        preset.PresetTimeFrom = TimeSpan.FromHours(8);
        preset.PresetTimeTo = TimeSpan.FromHours(11);

        Assert.Equal(ValidationResult.Successful, preset.Validate());
        // The view model's TimeSpan is stored as the TimeOfDay of the model's nullable DateTime,
        // so 11 hours reads back as TimeOfDay 11:00.
        Assert.Equal(("Morning", TimeSpan.FromHours(11)), (preset.Model.DisplayName, preset.Model.PresetTimeTo!.Value.TimeOfDay));
    }

    [Fact]
    public async Task Store_item_receipt_notifications_show_the_senders_stored_under_their_events()
    {
        // The server stores each sender under the first commit's numbers: item receipt created 3, approved 4, damaged goods 5.
        var stored = new[] { 3, 4, 5 }.Select(number => new WarehouseNotificationSenderSettingDto { EventType = (WarehouseNotificationEvent)number, BccEmails = [$"event{number}@example.com"] }).ToList();
        var tab = WithModel<WarehouseItemReceiptNotificationSettingsEditViewModel, WarehouseNotificationSettingsDto>(new WarehouseNotificationSettingsDto { NotificationSenderSettings = stored });
        // The provider is given an in-memory cache that already holds empty company settings under
        // "company_settings".
        var companySettings = new MemoryCacheProvider<CompanySettingsDto>();
        companySettings.Set("company_settings", new CompanySettingsDto());
        foreach (var (field, value) in new (string, object)[]
                 {
                     ("_userService", new UserService(RemoteServiceTests.Client("CompanySettingsJobTests"), new UserMapper(), null!, null!)),
                     ("_companySettingsProvider", new CompanySettingsProvider(null!, companySettings, null!, null!, null!)),
                     ("_notificationSenderBlockHelperTextBuilder", new NotificationSenderBlockHelperTextBuilder()),
                 })
        {
            // GetField with NonPublic on the concrete type does not find private fields declared
            // on its base types. These three fields must therefore be declared on the tab's own
            // class, or the ! throws.
            tab.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(tab, value);
        }

        // The two queued bodies, an empty list and then an empty model, are consumed in request
        // order.
        _http.RespondWith("{\"List\":[]}").RespondWith("{\"Model\":[]}");
        // The start ends in the base's, which attaches WPF events that do not load here.
        var error = await Record.ExceptionAsync(() => (Task)typeof(WarehouseItemReceiptNotificationSettingsEditViewModel).GetMethod("InitializeInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tab, null)!);

        // Only a missing WPF assembly is tolerated. Any other error fails the test, with its full
        // text as the message.
        Assert.True(error is null or FileNotFoundException, error?.ToString());
        // The senders are read in created, approved, damaged order, so each must hold the address
        // of event 3, 4 or 5 respectively. A null sender throws at the !.
        Assert.Equal(["event3@example.com", "event4@example.com", "event5@example.com"],
            new[] { tab.ItemReceiptCreatedSender, tab.ItemReceiptApprovedSender, tab.ItemReceiptDamagedGoodsSender }.SelectMany(sender => sender!.BccEmails));
    }

    /// <summary>
    /// Form builder, inventory overview: a saved category sort reopens as saved (Priority, which the choice offers), so the next
    /// Save writes it back.
    /// </summary>
    [Fact]
    public void Form_builder_inventory_overview_reopens_its_category_sort()
    {
        var section = LaidViewModels.Lay<InventoryOverviewFormBuilderSettingsViewModel>();
        // Every private field typed as the item interface gets a laid item, so SetModel finds
        // objects there rather than null.
        foreach (var column in typeof(InventoryOverviewFormBuilderSettingsViewModel).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(IFormBuilderSettingsItemViewModel)))
        {
            column.SetValue(section, LaidViewModels.Lay<FormBuilderSettingsItemViewModel>());
        }

        section.SetModel(new InventoryOverviewFormBuilderSettingsModel { ExportCategorySortMode = InventoryOverviewCategorySortMode.Priority });

        // The sort mode must survive the SetModel then GetModel round trip unchanged.
        Assert.Equal(InventoryOverviewCategorySortMode.Priority, section.GetModel().ExportCategorySortMode);
    }

    [Fact]
    public async Task Form_builder_each_section_announces_its_fields_once_the_settings_load()
    {
        var window = LaidViewModels.Lay<FormBuilderSettingsViewModel>();
        // The provider is built over a SettingsService on the test client and an empty cache, so
        // LoadData's request reaches HttpTest.
        typeof(FormBuilderSettingsViewModel).GetField("_formBuilderSettingsProvider", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(window,
            new FormBuilderSettingsProvider(new SettingsService(RemoteServiceTests.Client("CompanySettingsJobTests"), null!, null!, null!), new MemoryCacheProvider<FormBuilderSettingsModel>()));
        // The types that need WPF to load are left out where it does not.
        List<Type> types;
        // GetTypes throws when some type cannot load. The exception's Types array holds null for
        // those types, and OfType<Type> drops the nulls.
        try { types = [.. typeof(FormBuilderSettingsViewModel).Assembly.GetTypes()]; }
        catch (ReflectionTypeLoadException exception) { types = [.. exception.Types.OfType<Type>()]; }
        object Laid(Type contract)
        {
            // An interface resolves to the first loaded concrete type that implements it. If
            // several implement it, assembly order decides which one is used.
            var type = contract.IsInterface ? types.First(t => !t.IsAbstract && contract.IsAssignableFrom(t)) : contract;
            var laid = typeof(LaidViewModels).GetMethod(nameof(LaidViewModels.Lay))!.MakeGenericMethod(type).Invoke(null, [null])!;
            // Only the type's direct base is searched for _model. When the base has none, the ?.
            // leaves the laid object without a model.
            var model = type.BaseType!.GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic);
            model?.SetValue(laid, Activator.CreateInstance(model.FieldType));
            return laid;
        }

        // Each section's fields, as its Initialize fills them.
        var (sections, announced) = (new List<object>(), new HashSet<object>());
        // DeclaredOnly limits the search to the window's own public properties, and each
        // interface-typed one becomes a section.
        foreach (var property in typeof(FormBuilderSettingsViewModel).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.PropertyType.IsInterface))
        {
            var section = (MireDex.Client.ViewModels.NotificationObject)Laid(property.PropertyType);
            foreach (var field in section.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType.Name.EndsWith("ItemViewModel")))
            {
                field.SetValue(section, Laid(field.FieldType));
            }

            // A change with a null or empty property name, the signal that every property changed,
            // records the section itself. Named changes only add "", which no section can match.
            section.PropertyChanged += (_, e) => announced.Add(string.IsNullOrEmpty(e.PropertyName) ? section : "");
            property.SetValue(window, section);
            sections.Add(section);
        }

        // The load is answered with one empty model object.
        _http.RespondWith("{\"Model\":{}}");
        await (Task)typeof(FormBuilderSettingsViewModel).GetMethod("LoadData", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(window, null)!;

        // The count of interface-typed section properties on the window is fixed at 33, so adding
        // or removing a section fails here.
        Assert.Equal(33, sections.Count);
        Assert.All(sections, section => Assert.Contains(section, announced));
    }
}
