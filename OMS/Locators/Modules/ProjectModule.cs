/*
 * Registers WorkspaceService and ProjectService by concrete type with the container's default
 * lifestyle.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class ProjectModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<WorkspaceService>();
        container.Register<ProjectService>();
    }
}
