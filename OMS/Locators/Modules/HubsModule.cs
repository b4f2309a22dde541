/*
 * Registers the hub manager and eight hubs as singletons, each behind its interface, so every
 * consumer resolving one of these interfaces shares one instance for the container's lifetime.
 */
using MireDex.Common.IoC;
using OMS.Remote.Hubs;
using OMS.Remote.Hubs.Interfaces;
using SimpleInjector;

namespace OMS.Locators.Modules;
  
public class HubsModule : IIocModule
{
    public void Register(Container container)
    {
        container.RegisterSingleton<IHubManager, HubManager>();

        // Hub interfaces are bound one to one, so adding a hub means a new interface, a class and
        // a RegisterSingleton line here.
        container.RegisterSingleton<IUpdateOrderHub, UpdateOrderHub>();
        container.RegisterSingleton<IClearCompanySettingsHub, ClearCompanySettingsHub>();
        container.RegisterSingleton<IReportCheckerHub, ReportCheckerHub>();
        container.RegisterSingleton<IRefreshPermissionsHub, RefreshPermissionsHub>();
        container.RegisterSingleton<IPrintStationHub, PrintStationHub>();
        container.RegisterSingleton<IUserTaskHub, UserTaskHub>();
        container.RegisterSingleton<IUserNotificationHub, UserNotificationHub>();
        container.RegisterSingleton<ICallHub, CallHub>();
    }
}
