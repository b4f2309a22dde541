/*
 * Registers the user task and user administration types with a SimpleInjector container. These are
 * the line item manager, the task list, edit and reassign view models, the provider, mappers and
 * remote services, the user list and edit view models, a settings save helper and a notification
 * recipient view model. All of them are concrete registrations under the default lifestyle, except
 * UserSettings.
 */
using OMS.Utils.Settings;
using System.Diagnostics.CodeAnalysis;
using MireDex.Common.IoC;
using OMS.Core.Managers;
using OMS.Core.Providers.UserTask;
using OMS.Remote.Mappers;
using OMS.Remote.Services.User;
using OMS.ViewModels.UserTask;
using OMS.ViewModels.UserTask.List;
using OMS.ViewModels.User;
using OMS.ViewModels.User.DetailedPanels;

namespace OMS.Locators.Modules
{
    [ExcludeFromCodeCoverage]
    public class UserModule : IIocModule
    {
        public void Register(SimpleInjector.Container container)
        {
            container.Register<UserTaskLineItemManager>();

            // user task list
            container.Register<UserTaskListViewModel>();
            container.Register<UserTaskListItemViewModel>();

            // user task edit form
            container.Register<UserTaskEditViewModel>();
            container.Register<UserTaskReassignViewModel>();

            container.Register<UserTaskProvider>();
            container.Register<UserTaskMapper>();
            container.Register<UserTaskService>();

            container.Register<UserListViewModel>();
            container.Register<UserListItemViewModel>();
            container.Register<UserEditViewModel>();
            container.Register<AssignUserViewModel>();
            container.Register<UserMapper>();
            container.Register<UserService>();
            container.Register<ViewProfileService>();
            container.Register<OMS.View.Core.Helpers.Settings.UserSettingsSaveHelper>();
            container.Register<RoleGroupsService>();
            // As a singleton, one UserSettings instance is shared by every consumer that resolves
            // it from this container, so a change made through one consumer is visible to all the
            // others.
            container.RegisterSingleton<UserSettings>();
            container.Register<UserOrderActivityService>();
            container.Register<UserListDetailedPanelViewModel>();
            container.Register<ViewModels.Settings.Notifications.UserToNotifyViewModel>();
        }
    }
}
