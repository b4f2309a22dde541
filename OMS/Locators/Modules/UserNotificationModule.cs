/*
 * Registers the notification service, the list view model and the history observer with the
 * default lifestyle. The quick view resolver is bound to its interface as a container-wide
 * singleton.
 */
using System.Diagnostics.CodeAnalysis;
using MireDex.Common.IoC;
using OMS.Remote.Services.Notification;
using OMS.ViewModels.Notification;

namespace OMS.Locators.Modules
{
    [ExcludeFromCodeCoverage]
    public class UserNotificationModule : IIocModule
    {
        public void Register(SimpleInjector.Container container)
        {
            container.Register<UserNotificationService>();
            container.RegisterSingleton<ITagNotificationQuickViewResolver, TagNotificationQuickViewResolver>();
            container.Register<NotificationListViewModel>();
            container.Register<NotificationHistoryObserver>();
        }
    }
}
