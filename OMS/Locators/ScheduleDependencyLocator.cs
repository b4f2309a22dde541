/*
 * Exposes production scheduling view models as static read-only properties on a locator derived
 * from DependencyLocatorBase, each calling Initialize for its type on every read. Most types come
 * from the imported OMS.Schedule.Production.ViewModels namespaces, while the two production line
 * dialogs come from a separate namespace tree.
 */
using OMS.ViewModels.Core.Locators;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs;
using OMS.Schedule.Production.ViewModels.ProductionSchedule;
using OMS.Schedule.Production.ViewModels.Production;

namespace OMS.Locators
{
    public class ScheduleDependencyLocator : DependencyLocatorBase
    {
        public static ProductionScheduleViewModel ProductionSchedule => Initialize<ProductionScheduleViewModel>();

        public static ProductionLineScheduleListViewModel ProductionLineSchedule => Initialize<ProductionLineScheduleListViewModel>();

        public static ProductionViewModel Production => Initialize<ProductionViewModel>();

        /// <summary>
        /// Fully qualified because the NewProduction namespace is not among the using directives
        /// above.
        /// </summary>
        public static OMS.Schedule.Production.ViewModels.NewProduction.NewProductionListViewModel NewProduction =>
            Initialize<OMS.Schedule.Production.ViewModels.NewProduction.NewProductionListViewModel>();

        public static ProductionMarkeredRequestAddStoreDialogViewModel AddStoreDialog => Initialize<ProductionMarkeredRequestAddStoreDialogViewModel>();

        public static ProductionMarkeredRequestSplitPhasesDialogViewModel SplitPhases => Initialize<ProductionMarkeredRequestSplitPhasesDialogViewModel>();

        /// <summary>
        /// The partial name ViewModels.Schedule resolves through the enclosing OMS namespace to
        /// OMS.ViewModels.Schedule, which differs from the OMS.Schedule.Production.ViewModels
        /// namespaces imported above.
        /// </summary>
        public static ViewModels.Schedule.Production.ProductionSchedule.Dialogs.ProductionLineFlowDetailsDialogViewModel ProductionLineFlowDetailsDialog =>
            Initialize<ViewModels.Schedule.Production.ProductionSchedule.Dialogs.ProductionLineFlowDetailsDialogViewModel>();

        public static ViewModels.Schedule.Production.ProductionSchedule.Dialogs.ProductionLineLotViewDialogViewModel ProductionLineLotDialog =>
            Initialize<ViewModels.Schedule.Production.ProductionSchedule.Dialogs.ProductionLineLotViewDialogViewModel>();
    }
}
