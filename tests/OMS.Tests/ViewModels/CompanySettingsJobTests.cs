using System.Collections.ObjectModel;
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Remote.Services;
using OMS.ViewModels.Settings.FormBuilder;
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
    private readonly HttpTest _http = new();

    public CompanySettingsJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    private static T WithModel<T, TModel>(TModel model) where T : EditViewModel<TModel> where TModel : class
    {
        var viewModel = LaidViewModels.Lay<T>();
        typeof(EditViewModel<TModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, model);
        return viewModel;
    }

    [Fact]
    public async Task Company_settings_start_builds_a_row_for_each_user_task_event_it_lists()
    {
        var settings = WithModel<CompanySettingsEditViewModel, CompanySettingsDto>(new CompanySettingsDto());

        await settings.InitializeInternalUserTaskNotifications();

        Assert.Equal([UserTaskNotificationEventType.TaskAssigned, UserTaskNotificationEventType.UserTaskWorkflowEventIsUpcoming, UserTaskNotificationEventType.TaskReminder],
            settings.UserTaskWorkflowEventSettings!.Select(row => row.EventType));
    }
}
