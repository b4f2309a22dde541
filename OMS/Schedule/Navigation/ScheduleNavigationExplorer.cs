/*
 * Opens the schedule and production windows as MDI documents through the navigation manager, and
 * takes each window's title from the localized production resources. Each method opens a different
 * window type, but ShowProduction and ShowNewProduction use the same title.
 */
using OMS.Schedule.Production.UserControls;
using OMS.ViewModels.Core.Navigation;
using OMS.Resources;

namespace OMS.Schedule.Navigation
{
    public class ScheduleNavigationExplorer : NavigationExplorerBase
    {
        public ScheduleNavigationExplorer(NavigationManager navigationManager) : base(navigationManager)
        {
        }

        public void ShowProductionSchedule()
        {
            NavigationManager.ShowMdi<ProductionScheduleWindow>(ProductionResources.t_productionShcedule);
        }

        public void ShowProductionLineSchedule()
        {
            NavigationManager.ShowMdi<ProductionLineScheduleWindow>(ProductionResources.t_productionLine);
        }

        public void ShowProduction()
        {
            NavigationManager.ShowMdi<ProductionWindow>(ProductionResources.t_production);
        }

        public void ShowNewProduction()
        {
            NavigationManager.ShowMdi<NewProductionWindow>(ProductionResources.t_production);
        }
    }
}
