/*
 * Registers the schedule navigation explorer with the SimpleInjector container, so it can be
 * resolved together with its dependencies.
 */
using MireDex.Common.IoC;
using SimpleInjector;
using OMS.Schedule.Navigation;

namespace OMS.Schedule.Locators.Modules
{
    public class ScheduleModule : IIocModule
    {
        public void Register(Container container)
        {
                container.Register<ScheduleNavigationExplorer>();
        }
    }
}
