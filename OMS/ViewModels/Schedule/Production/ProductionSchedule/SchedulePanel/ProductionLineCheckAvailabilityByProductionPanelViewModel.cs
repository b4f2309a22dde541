using System;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Models.Schedule.Production.Scheduling;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel
{
    /// <summary>
    /// The knife-production plans of the production line on the day the scheduling panel checks,
    /// shown before the panel's lines are scheduled.
    /// </summary>
    public class ProductionLineCheckAvailabilityByProductionPanelViewModel : EditViewModel<List<ProductionLinePlanModel>>
    {
        /// <summary>
        /// Held weakly so the check does not keep the scheduling panel alive.
        /// </summary>
        private WeakReferenceEx<ProductionLineSchedulingPanelViewModel> _parentViewModel;

        public ProductionLineCheckAvailabilityByProductionPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public ProductionLineSchedulingPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ProductionLineSchedulingPanelViewModel>(value);
        }

        /// <summary>
        /// The day checked (the scheduling panel's production date).
        /// </summary>
        public DateTime? Date => ParentViewModel?.ProductionDate;

        /// <summary>
        /// The plans of the day, by priority.
        /// </summary>
        public IList<ProductionLinePlanModel> Items => Model?.OrderBy(x => x.Priority).ToList() ?? new List<ProductionLinePlanModel>();

        /// <summary>
        /// The quantity planned on the day.
        /// </summary>
        public decimal PlannedQty => Model?.Sum(x => x.PlannedQty) ?? 0m;
    }
}
